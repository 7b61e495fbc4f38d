/*
 * Removes the footnotes of every selected XBRL fact. For each fact with a footnote id, that
 * footnote is removed from the current document and the fact's id is cleared. The footnote
 * collection is then saved once and the document marked dirty. The command is enabled only when
 * the selection is non-empty and every item is a fact.
 */
using GalveRia.Commands.Contracts;
using System.Collections.Generic;
using System.Linq;
using Common.Commands;
using Common.Extensions;
using Data;
using Data.Interfaces;
using Services.Contracts.CurrentDocument;
using Services.Presentation.Contracts;
using EnsureThat;
using SuccincT.Options;

namespace GalveRia.TagFootnote.Commands
{
    internal sealed class RemoveTagFootnotesCommand : AsyncRelayCommand<IEnumerable<IXbrlDisplayItem>>, IRemoveTagFootnotesCommand
    {
        private readonly IDocumentEditorState _documentEditorState;
        private readonly ICurrentDocumentService _currentDocumentService;

        public RemoveTagFootnotesCommand(IDocumentEditorState documentEditorState, ICurrentDocumentService currentDocumentService)
        {
            Ensure.That(documentEditorState, nameof(documentEditorState)).IsNotNull();
            Ensure.That(currentDocumentService, nameof(currentDocumentService)).IsNotNull();

            _documentEditorState = documentEditorState;
            _currentDocumentService = currentDocumentService;

            InitializeDelegates(DoRemoveTagFootnotes, CanRemoveTagFootnotes);
        }

        private void DoRemoveTagFootnotes(IEnumerable<IXbrlDisplayItem> tags)
        {
            // The cast throws on any non-fact, which CanRemoveTagFootnotes rules out; facts
            // without a footnote id are skipped.
            foreach (IXbrlFact tag in tags.Cast<IXbrlFact>())
            {
                tag.FootnoteId.MatchExec(fi =>
                {
                    _currentDocumentService.CurrentDocument.XbrlFootnotes.Remove(fi);
                    // Clearing the id keeps the fact from pointing at the removed footnote.
                    tag.FootnoteId = Option<string>.None();
                });
            }

            // Saved and marked dirty even when none of the facts had a footnote.
            _currentDocumentService.CurrentDocument.XbrlFootnotes.SaveChanges();

            _currentDocumentService.CurrentDocument.IsDirty = true;
        }

        private static bool CanRemoveTagFootnotes(IEnumerable<IXbrlDisplayItem> displayItems)
        {
            if (displayItems == null)
            {
                return false;
            }

            var displayItemsList = displayItems.ToList();

            // An empty selection disables the command, as does any item that is not a fact.
            return displayItemsList.Any() && displayItemsList.All(di => di is IXbrlFact);
        }
    }
}

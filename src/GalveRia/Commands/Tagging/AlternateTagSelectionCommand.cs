/*
 * Runs the shared tag-selection command with the AlternateTag operation. It is enabled only for a
 * selection that spans several selections or cells, and only when that wrapped command accepts
 * AlternateTag.
 */
using GalveRia.Commands.Contracts;
using System.Windows.Input;
using Common.Commands;
using Common.DevExpressExtensions;
using Data.Enums;
using DevExpress.XtraRichEdit.API.Native;
using EnsureThat;
using Services.Contracts.CurrentDocument;

namespace GalveRia.Commands.Tagging
{
    internal sealed class AlternateTagSelectionCommand : AsyncRelayCommand, IAlternateTagSelectionCommand
    {
        private readonly INewCurrentDocumentEditorService _currentDocumentEditorService;

        private readonly ITagSelectionCommand _tagSelectionCommand;

        public AlternateTagSelectionCommand(INewCurrentDocumentEditorService currentDocumentEditorService, ITagSelectionCommand tagSelectionCommand)
        {
            // Both dependencies are rejected at construction if null, so the execute and
            // can-execute paths use them without checks.
            Ensure.That(currentDocumentEditorService, nameof(currentDocumentEditorService)).IsNotNull();
            Ensure.That(tagSelectionCommand, nameof(tagSelectionCommand)).IsNotNull();
            this._currentDocumentEditorService = currentDocumentEditorService;
            this._tagSelectionCommand = tagSelectionCommand;
            
            InitializeDelegates(DoAlternateTagSelection, CanAlternateTagSelection);
        }

        private void DoAlternateTagSelection()
        {
            // All tagging work is delegated; this class only fixes which operation is requested.
            _tagSelectionCommand.Execute(TaggingOperation.AlternateTag);
        }

        /// <summary>
        /// The command is enabled for more than one selection, or when the start and end of the
        /// selection fall in different cells. The wrapped command must also allow AlternateTag.
        /// </summary>
        private bool CanAlternateTagSelection()
        {
            Document document = _currentDocumentEditorService.CurrentDocumentEditor.Document;
            // Several selections enable the command without the cell comparison, because the ||
            // short-circuits. Otherwise the cells at the selection start and end are looked up in
            // the current sub-document and compared.
            return (document.Selections.Count > 1 ||
                    document.GetFromCurrentSubDocument(sd => sd.Tables.GetTableCell(document.Selection.Start) !=
                                                             sd.Tables.GetTableCell(document.Selection.End)))
                   && _tagSelectionCommand.CanExecute(TaggingOperation.AlternateTag);
        }
    }
}

/*
 * Adds or edits the footnote of one selected XBRL fact. Execution looks up the fact's existing
 * footnote in the current document and opens the footnote dialog prefilled with its text. On
 * confirmation it either overwrites that footnote's content or creates a new footnote tied to the
 * fact and the current segment. A new footnote is added, saved, published for segment change
 * tracking, and its id is linked back to the fact. Either path marks the document dirty, and the
 * command is enabled only for exactly one fact.
 */
using GalveRia.Commands.Contracts;
using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using Common.Commands;
using Common.Extensions;
using Common.Interaction;
using Data;
using Data.Interfaces;
using DocumentSegments.Contracts.Events;
using EnsureThat;
using Prism.Events;
using Prism.Interactivity.InteractionRequest;
using GalveRia.Properties;
using Services.Application.Contracts;
using Services.Contracts.CurrentDocument;
using SuccincT.Options;

namespace GalveRia.TagFootnote.Commands
{
    internal sealed class AddOrEditTagFootnoteCommand : AsyncRelayCommand<IEnumerable<IXbrlDisplayItem>>, IAddOrEditTagFootnoteCommand
    {
        private readonly ICurrentDocumentService _currentDocumentService;
        private readonly IInteractionDialogService _interactionDialogService;
        /// <summary>
        /// Yields a new dialog view model each time the dialog is raised.
        /// </summary>
        private readonly Func<AddOrEditTagFootnoteDialogViewModel> _addOrEditTagFootnoteDialogViewModelFactory;
        private readonly IXbrlFootnoteFactory _xbrlFootnoteFactory;
        private readonly IEventAggregator _eventAggregator;

        public AddOrEditTagFootnoteCommand(ICurrentDocumentService currentDocumentService, IInteractionDialogService interactionDialogService, Func<AddOrEditTagFootnoteDialogViewModel> addOrEditTagFootnoteDialogViewModelFactory, IXbrlFootnoteFactory xbrlFootnoteFactory, IEventAggregator eventAggregator)
        {
            Ensure.That(currentDocumentService, nameof(currentDocumentService)).IsNotNull();
            Ensure.That(interactionDialogService, nameof(interactionDialogService)).IsNotNull();
            Ensure.That(addOrEditTagFootnoteDialogViewModelFactory, nameof(addOrEditTagFootnoteDialogViewModelFactory)).IsNotNull();
            Ensure.That(xbrlFootnoteFactory, nameof(xbrlFootnoteFactory)).IsNotNull();
            Ensure.That(eventAggregator, nameof(eventAggregator)).IsNotNull();

            _currentDocumentService = currentDocumentService;
            _interactionDialogService = interactionDialogService;
            _addOrEditTagFootnoteDialogViewModelFactory = addOrEditTagFootnoteDialogViewModelFactory;
            _xbrlFootnoteFactory = xbrlFootnoteFactory;
            _eventAggregator = eventAggregator;

            // Wires execution and the can-execute check into the async relay base. The check
            // guarantees the single-fact shape that DoShowEditTagFootnoteDialog relies on.
            InitializeDelegates(DoShowEditTagFootnoteDialog, CanShowEditTagFootnoteDialog);
        }

        private void DoShowEditTagFootnoteDialog(IEnumerable<IXbrlDisplayItem> displayItems)
        {
            // Cast and Single throw unless the items are exactly one fact, which is the same
            // condition CanShowEditTagFootnoteDialog tests.
            IXbrlFact fact = displayItems
                .Cast<IXbrlFact>()
                .Single();

            // Looked up once before the dialog opens; the confirmation callback reuses this result
            // to decide between editing and creating.
            Option<IXbrlFootnote> xbrlFootnote = TryGetXbrlFootnote(fact);

            // The callback reads the edited text back from confirmation.Content, so Content must
            // stay the view model created here.
            GetEditTagFootnoteDialogRequest()
                .Raise(new ConfirmationWithParams
                {
                   Title = Resources.AddOrEditTagFootnoteDialogViewTitle,
                   Content = _addOrEditTagFootnoteDialogViewModelFactory(),
                   InteractionParams = new AddOrEditTagFootnoteDialogInteractionParams(footnote: GetFootnoteContent(xbrlFootnote))
                }, 
                confirmation =>
                {
                    // Cancelling leaves the document, the fact and the dirty flag untouched.
                    if (!confirmation.Confirmed)
                    {
                        return;
                    }

                    var viewModel = (AddOrEditTagFootnoteDialogViewModel)confirmation.Content;

                    // When the fact had no footnote id, a new footnote is created and linked to
                    // it; otherwise the found footnote's content is overwritten in place.
                    xbrlFootnote.MatchExec(f => { f.Content = viewModel.Footnote; }, () => CreateThenAddFootnoteToDocument(fact, viewModel.Footnote));

                    // Set on both the edit and the create path, so either change counts as
                    // unsaved.
                    _currentDocumentService.CurrentDocument.IsDirty = true;
                });
        }

        private Option<IXbrlFootnote> TryGetXbrlFootnote(IXbrlFact fact)
        {
            // Yields None when the fact has no footnote id; otherwise the id is resolved against
            // the document's footnote collection.
            return fact.FootnoteId
                .Map(fi => _currentDocumentService.CurrentDocument.XbrlFootnotes.Find(fi));
        }

        private InteractionRequest<Confirmation> GetEditTagFootnoteDialogRequest()
        {
            // The dialog request is looked up by the key "EditTagFootnoteDialog", which must match
            // the key it was registered under.
            return _interactionDialogService.GetInteractionRequest<InteractionRequest<Confirmation>>("EditTagFootnoteDialog");
        }

        private static string GetFootnoteContent(Option<IXbrlFootnote> footnote)
        {
            // Falls back to an empty string when there is no footnote. A new footnote therefore
            // opens with empty text, which the validator rejects until text is entered.
            return footnote
                .Map(f => f.Content)
                .Or(() => string.Empty.Some())
                .Value;
        }

        private void CreateThenAddFootnoteToDocument(IXbrlFact fact, string footnoteContent)
        {
            // The footnote is keyed by the fact's id and created in the document's current
            // segment.
            IXbrlFootnote newFootnote = CreateFootnote(footnoteContent, fact.Id);

            AddFootnoteToDocument(newFootnote);

            // The fact points at the new footnote only after the footnote has been added, saved
            // and published.
            fact.FootnoteId = newFootnote.Id
                .Some();
        }

        private IXbrlFootnote CreateFootnote(string footnoteContent, string tagId)
        {
            return _xbrlFootnoteFactory.Create(tagId, footnoteContent, _currentDocumentService.CurrentDocument.CurrentSegment.SegmentId);
        }

        private void AddFootnoteToDocument(IXbrlFootnote footnote)
        {
            _currentDocumentService.CurrentDocument.XbrlFootnotes.Add(footnote);
            // SaveChanges runs before the change-tracking event, so the footnote is committed
            // before anything is told it was added.
            _currentDocumentService.CurrentDocument.XbrlFootnotes.SaveChanges();

            AddFootnoteToSegmentForChangeTracking(footnote);
        }

        private void AddFootnoteToSegmentForChangeTracking(IXbrlFootnote footnote)
        {
            // Publishes the footnote with its segment id so that segment change tracking can
            // record it as added content.
            _eventAggregator.GetEvent<TrackableSegmentItemContentAddedEvent>().Publish(new TrackableSegmentItemContentAddedEventPayload(footnote.SegmentId, footnote));
        }

        /// <summary>
        /// Enabled only for a non-null sequence of exactly one item that is a fact; null, empty,
        /// multiple or non-fact selections disable the command.
        /// </summary>
        private static bool CanShowEditTagFootnoteDialog(IEnumerable<IXbrlDisplayItem> displayItems)
        {
            if (displayItems == null)
            {
                return false;
            }

            var displayItemsList = displayItems.ToList();

            return displayItemsList.Count == 1
                   && displayItemsList.Single() is IXbrlFact;
        }
    }
}

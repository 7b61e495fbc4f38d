/*
 * Keeps a DevExpress RichEditControl showing the content of the bound document's current segment.
 * When the Document property changes, the property-change handler moves from the old document to
 * the new one and UpdateDocument loads the current segment. _loadedSegmentId records which segment
 * the editor holds. While a segment is loaded, its NewContent is the editor's own document object,
 * so edits land in it directly. A clone is saved back before another segment or document takes
 * over the editor. Each completed undo-history operation marks the current document dirty and
 * publishes the loaded segment's id.
 */
using System.ComponentModel;
using System;
using System.Windows;
using System.Windows.Interactivity;
using Data;
using Data.Events;
using Data.Interfaces;
using DevExpress.Xpf.RichEdit;
using Common.DevExpressExtensions;
using Common.Events;
using DocumentSegments.Contracts.Events;
using CommonServiceLocator;
using Prism.Events;
using Services.Contracts;
using Services.Contracts.CurrentDocument;
using SuccincT.Options;

namespace DocumentSegments.Behaviors
{

    public sealed class LoadDocumentBehavior : Behavior<RichEditControl>
    {
        /// <summary>
        /// Each service property resolves through the ServiceLocator on first read and caches the
        /// instance in its backing field.
        /// </summary>
        private ICurrentDocumentService _currentDocumentService;
        private ICurrentDocumentService CurrentDocumentService => _currentDocumentService ?? (_currentDocumentService = ServiceLocator.Current.GetInstance<ICurrentDocumentService>());

        private IReportingSettingsService _reportingSettingsService;
        private IReportingSettingsService ReportingSettingsService => _reportingSettingsService ?? (_reportingSettingsService = ServiceLocator.Current.GetInstance<IReportingSettingsService>());

        private IDocumentFactory _documentFactory;
        private IDocumentFactory DocumentFactory => _documentFactory ?? (_documentFactory = ServiceLocator.Current.GetInstance<IDocumentFactory>());

        private IEventAggregator _eventAggregator;

        private IEventAggregator EventAggregator => _eventAggregator ?? (_eventAggregator = ServiceLocator.Current.GetInstance<IEventAggregator>());

        public static readonly DependencyProperty DocumentProperty =
            DependencyProperty.Register("Document", typeof(IRatDocument), typeof(LoadDocumentBehavior),
                new PropertyMetadata(null, OnDocumentChanged));

        /// <summary>
        /// Guid.Empty means no segment is loaded. Any other value is compared with
        /// CurrentSegment.SegmentId to avoid reloading the same segment.
        /// </summary>
        private Guid _loadedSegmentId = Guid.Empty;

        protected override void OnAttached()
        {
            // When content is loaded directly elsewhere, Handle only adopts the segment id and
            // rehooks the history handler; it does not copy any content.
            DomainEvents.Register<CurrentDocumentSegmentContentDirectlyLoadedEvent>(Handle);
        }
        
        public IRatDocument Document
        {
            get => (IRatDocument) GetValue(DocumentProperty);
            set => SetValue(DocumentProperty, value);
        }

        /// <summary>
        /// Runs for every value change, including a change to null. Before the behavior is
        /// attached, only the handlers are moved and the editor is left alone.
        /// </summary>
        private static void OnDocumentChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var behavior = (LoadDocumentBehavior) d;
            behavior.AttachHandlers((IRatDocument)e.OldValue);

            // The document's current segment shows as soon as the document is bound (or the
            // editor empties when it is closed); the handler follows later segment changes.
            if (behavior.AssociatedObject != null)
            {
                behavior.UpdateDocument();
            }
        }

        private void AttachHandlers(IRatDocument oldDocument)
        {
            if (oldDocument is not null)
            {
                // The old document is flagged as out of the editor before its handler is removed
                // and its content saved.
                oldDocument.IsLoadedToEditor = false;
                PropertyChangedEventManager.RemoveHandler(oldDocument, OnCurrentSegmentChanged, nameof(IRatDocument.CurrentSegment));

                // The loaded segment shares the editor's document, so it keeps its own copy
                // before the editor is reused.
                if (AssociatedObject is not null && _loadedSegmentId != Guid.Empty
                    && oldDocument.CurrentSegment?.SegmentId == _loadedSegmentId)
                {
                    oldDocument.CurrentSegment.NewContent = DocumentFactory.CloneDocument(AssociatedObject.Document);
                }
            }

            // Cleared so the new document's segment is always loaded, even if it has the same id.
            // The clear also keeps UpdateDocument from writing editor content into a segment
            // looked up by the old id.
            _loadedSegmentId = Guid.Empty;

            if (Document is not null)
            {
                // Of the document's properties, only the current segment triggers a reload.
                PropertyChangedEventManager.AddHandler(Document, OnCurrentSegmentChanged, nameof(IRatDocument.CurrentSegment));
            }
        }

        private void OnCurrentSegmentChanged(object _, PropertyChangedEventArgs __)
        {
            UpdateDocument();
        }

        /// <summary>
        /// With no document, it unhooks the history handler and empties the editor. Otherwise it
        /// saves the old segment, loads the current one and rehooks history tracking.
        /// </summary>
        private void UpdateDocument()
        {
            if (Document is null)
            {
                AssociatedObject.Model.History.OperationCompleted -= HistoryOnOperationCompleted;
                AssociatedObject.CreateNewDocument(false);
                _loadedSegmentId = Guid.Empty;
                return;
            }

            Document.IsLoadedToEditor = true;

            // For the same segment, the reload happens only while a link refresh is in progress
            // and the segment's NewContent is no longer the editor's document.
            if (_loadedSegmentId == Document.CurrentSegment.SegmentId)
            {
                if (!ReportingSettingsService.IsRefreshLinksInProgress
                    || Document.CurrentSegment.NewContent == AssociatedObject.Document)
                {
                    return;
                }
            }

            // Unhooked during the reload and rehooked at the end, so only operations after loading
            // reach HistoryOnOperationCompleted.
            AssociatedObject.Model.History.OperationCompleted -= HistoryOnOperationCompleted;

            if (_loadedSegmentId != Guid.Empty && !ReportingSettingsService.IsRefreshLinksInProgress)
            {
                // Before the editor is cleared, the previously loaded segment is found by id in
                // the current document and given a clone of the editor content. This save is
                // skipped while links are being refreshed.
                CurrentDocumentService.CurrentDocument.DocumentSegments.Find(_loadedSegmentId).NewContent = DocumentFactory.CloneDocument(AssociatedObject.Document);
            }

            // Example: switching from segment A to B clones the editor into A, sets the id to B,
            // fills the editor from B's NewContent, then points B's NewContent at the editor.
            _loadedSegmentId = Document.CurrentSegment.SegmentId;

            AssociatedObject.BeginUpdate();
            // Undo is disabled while the content is copied in, so the copy is not recorded as an
            // undoable step.
            AssociatedObject.DocumentCapabilitiesOptions.Undo = DevExpress.XtraRichEdit.DocumentCapability.Disabled;
            AssociatedObject.DeselectAll();
            AssociatedObject.CreateNewDocument(false);
            DocumentFactory.CloneDocument(Document.CurrentSegment.NewContent, AssociatedObject.Document);
            AssociatedObject.DocumentCapabilitiesOptions.Undo = DevExpress.XtraRichEdit.DocumentCapability.Enabled;
            AssociatedObject.EndUpdate();

            AssociatedObject.BeginUpdate();
            // Fields are updated in a second update batch, after the copied content is in place.
            AssociatedObject.Document.UpdateAllFieldsInUiThread(Option<bool>.None());
            AssociatedObject.EndUpdate();

            Document.CurrentSegment.NewContent = AssociatedObject.Document;

            AssociatedObject.Model.History.OperationCompleted += HistoryOnOperationCompleted;

            RaiseActiveSegmentChangedEvent();
        }

        /// <summary>
        /// Fires for each completed history operation while hooked and reports the segment id that
        /// is loaded at that moment.
        /// </summary>
        private void HistoryOnOperationCompleted(object _, EventArgs __)
        {
            CurrentDocumentService.CurrentDocument?.MakeDirty();

            EventAggregator.GetEvent<SegmentContentChangedEvent>().Publish(_loadedSegmentId);
        }

        private void RaiseActiveSegmentChangedEvent()
        {
            // Published with a null payload, so subscribers learn only that a load happened.
            EventAggregator.GetEvent<ActiveSegmentContentLoadedEvent>().Publish(null);
        }

        private void Handle(CurrentDocumentSegmentContentDirectlyLoadedEvent @event)
        {
            _loadedSegmentId = @event.SegmentId;
            // Removing before adding leaves exactly one subscription whether or not the handler
            // was already hooked.
            AssociatedObject.Model.History.OperationCompleted -= HistoryOnOperationCompleted;
            AssociatedObject.Model.History.OperationCompleted += HistoryOnOperationCompleted;
        }
    }
}

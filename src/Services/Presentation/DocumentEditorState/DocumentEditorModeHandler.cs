/*
 * Each of the four subscribed events leads to a full recompute of the editor mode through the mode
 * updater, and no event data is passed on. Read-only status changes also carry a CanHandle filter
 * that compares the event's ids with the document held by the current document service. The
 * handler keeps no state beyond its two injected services, so the result depends only on what the
 * updater reads when it runs.
 */
namespace Services.Presentation.DocumentEditorState
{
    using Common.Events;
    using global::Services.Contracts.CurrentDocument;
    using Data;
    using Data.Events;
    using DocumentSegments.Contracts.Events;
    using EnsureThat;

    /// <summary>
    /// Recomputes the editor mode when the document, its template link, its current segment, or
    /// that segment's read-only status changes.
    /// </summary>
    internal sealed class DocumentEditorModeHandler :
        IHandles<CurrentDocumentChangedEvent>,
        IHandles<CurrentDocumentTemplateReferencePathChangedEvent>,
        IHandles<CurrentDocumentSegmentChangedEvent>,
        IHandlesWithFilter<SegmentReadOnlyStatusChangedEvent>,
        IHandles<SegmentReadOnlyStatusChangedEvent>
    {
        /// <summary>
        /// This is the only place the mode is recomputed, and every Handle method delegates to it.
        /// </summary>
        private readonly IDocumentEditorModeUpdater _documentEditorModeUpdater;
        /// <summary>
        /// Used only by CanHandle, to compare the event's ids with the open document.
        /// </summary>
        private readonly ICurrentDocumentService _currentDocumentService;

        public DocumentEditorModeHandler(
            IDocumentEditorModeUpdater documentEditorModeUpdater,
            ICurrentDocumentService currentDocumentService)
        {
            // Null dependencies fail at construction rather than when the first event arrives.
            Ensure.That(documentEditorModeUpdater).IsNotNull(nameof(documentEditorModeUpdater));
            Ensure.That(currentDocumentService).IsNotNull(nameof(currentDocumentService));

            _currentDocumentService = currentDocumentService;
            _documentEditorModeUpdater = documentEditorModeUpdater;
        }

        /// <summary>
        /// The payload is ignored because the updater rereads the current document itself.
        /// </summary>
        public void Handle(CurrentDocumentChangedEvent @event)
        {
            UpdateEditorMode();
        }

        public void Handle(CurrentDocumentTemplateReferencePathChangedEvent @event)
        {
            UpdateEditorMode();
        }

        public void Handle(CurrentDocumentSegmentChangedEvent @event)
        {
            UpdateEditorMode();
        }

        public void Handle(SegmentReadOnlyStatusChangedEvent @event)
        {
            UpdateEditorMode();
        }

        /// <summary>
        /// Read-only changes count only for the current segment of the current document; with no
        /// document open every event is let through.
        /// </summary>
        public bool CanHandle(SegmentReadOnlyStatusChangedEvent @event)
        {
            var document = _currentDocumentService.CurrentDocument;

            // && binds tighter than ||, so this reads as "no document, or both ids match". For
            // example, with segment A current, an event for segment B of the same document returns
            // false.
            return document is null ||
                   document.Id == @event.DocumentId &&
                   document.CurrentSegment.SegmentId == @event.SegmentId;
        }

        private void UpdateEditorMode()
        {
            _documentEditorModeUpdater.Update();
        }
    }
}

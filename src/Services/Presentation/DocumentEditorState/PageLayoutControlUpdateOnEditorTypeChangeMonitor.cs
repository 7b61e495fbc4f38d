/*
 * Forwards changes of the current document, the current segment and a segment's type to
 * IPageLayoutControlUpdater.Update, which recomputes the layout permissions. Segment type changes
 * also pass through CanHandle, the filter that the IHandlesWithFilter interface requires. That
 * filter keeps only events that can affect what is currently shown.
 */
namespace Services.Presentation.DocumentEditorState
{
    using Common.Events;
    using global::Services.Contracts.CurrentDocument;
    using Data;
    using Data.Events;
    using DocumentSegments.Contracts.Events;
    using EnsureThat;

    internal sealed class PageLayoutControlUpdateOnEditorTypeChangeMonitor :
        IHandles<CurrentDocumentChangedEvent>,
        IHandles<CurrentDocumentSegmentChangedEvent>,
        IHandlesWithFilter<SegmentTypeChangedEvent>,
        IHandles<SegmentTypeChangedEvent>
    {
        private readonly IPageLayoutControlUpdater _pageLayoutControlUpdater;
        private readonly ICurrentDocumentService _currentDocumentService;

        public PageLayoutControlUpdateOnEditorTypeChangeMonitor(
            IPageLayoutControlUpdater pageLayoutControlUpdater,
            ICurrentDocumentService currentDocumentService)
        {
            Ensure.That(pageLayoutControlUpdater).IsNotNull(nameof(pageLayoutControlUpdater));
            Ensure.That(currentDocumentService).IsNotNull(nameof(currentDocumentService));

            _pageLayoutControlUpdater = pageLayoutControlUpdater;
            _currentDocumentService = currentDocumentService;
        }

        public void Handle(CurrentDocumentChangedEvent @event)
        {
            UpdatePageLayoutControl();
        }

        public void Handle(CurrentDocumentSegmentChangedEvent @event)
        {
            UpdatePageLayoutControl();
        }

        public void Handle(SegmentTypeChangedEvent @event)
        {
            UpdatePageLayoutControl();
        }

        /// <summary>
        /// The &amp;&amp; operator binds tighter than ||. With no document open, every event
        /// passes. Otherwise an event passes only when it matches both the current document's Id
        /// and the current segment's id.
        /// </summary>
        public bool CanHandle(SegmentTypeChangedEvent @event)
        {
            var document = _currentDocumentService.CurrentDocument;

            return document is null ||
                   document.Id == @event.DocumentId &&
                   document.CurrentSegment.SegmentId == @event.SegmentId;
        }

        /// <summary>
        /// All three handlers go through here, so each one recomputes the permissions and publishes
        /// the layout event.
        /// </summary>
        private void UpdatePageLayoutControl()
        {
            _pageLayoutControlUpdater.Update();
        }
    }
}

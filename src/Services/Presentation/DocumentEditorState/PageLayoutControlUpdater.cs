/*
 * Recomputes page-layout permissions for the current segment and stores them in the shared editor
 * state. It then publishes EditorLayoutInvalidatedEvent through the Prism event aggregator. The
 * state is set before the event is published, so subscribers that read DocumentEditorState see the
 * new permissions. When no document is open, a null segment type is used, and all four permissions
 * are false.
 */
namespace Services.Presentation.DocumentEditorState
{
    using global::Services.Contracts.CurrentDocument;
    using Contracts.Events;
    using Data;
    using Data.DocumentSegments;
    using DocumentSegments.Contracts;
    using Prism.Events;
    using EnsureThat;
    using DocumentSegments.Contracts.CommandsAndQueries;

    internal sealed class PageLayoutControlUpdater : IPageLayoutControlUpdater
    {
        private readonly IDocumentEditorStateInternal _documentEditorState;
        private readonly IRaSegmentHierarchyService _segmentHierarchyService;
        private readonly ICurrentDocumentService _currentDocumentService;
        private readonly IEventAggregator _eventAggregator;

        public PageLayoutControlUpdater(
            IDocumentEditorStateInternal documentEditorState,
            IRaSegmentHierarchyService segmentHierarchyService,
            ICurrentDocumentService currentDocumentService,
            IEventAggregator eventAggregator)
        {
            Ensure.That(documentEditorState).IsNotNull(nameof(documentEditorState));
            Ensure.That(segmentHierarchyService).IsNotNull(nameof(segmentHierarchyService));
            Ensure.That(currentDocumentService).IsNotNull(nameof(currentDocumentService));
            Ensure.That(eventAggregator).IsNotNull(nameof(eventAggregator));

            _documentEditorState = documentEditorState;
            _segmentHierarchyService = segmentHierarchyService;
            _currentDocumentService = currentDocumentService;
            _eventAggregator = eventAggregator;
        }

        /// <summary>
        /// The order of these two calls matters. If the event were published first, handlers would
        /// read the permissions from before the change.
        /// </summary>
        public void Update()
        {
            UpdateCurrentSegmentTypeState();
            PublishEditorLayoutInvalidated();
        }

        private void UpdateCurrentSegmentTypeState()
        {
            _documentEditorState.SetPageLayoutControl(GetPageLayoutControl());
        }

        private Contracts.PageLayoutControl GetPageLayoutControl()
        {
            return new PageLayoutControl(TryGetCurrentSegmentType()).ToPageLayoutControl();
        }

        /// <summary>
        /// A null result here becomes "no permissions" inside PageLayoutControl, instead of a
        /// failed query.
        /// </summary>
        private SegmentType? TryGetCurrentSegmentType()
        {
            if (_currentDocumentService.CurrentDocument is null)
            {
                return null;
            }

            return GetCurrentSegmentType();
        }

        /// <summary>
        /// Dereferences CurrentDocument without a check. It is reached only after
        /// TryGetCurrentSegmentType has confirmed that a document exists.
        /// </summary>
        private SegmentType GetCurrentSegmentType()
        {
            return _segmentHierarchyService.Execute(
                new GetSegmentTypeQuery(
                    _currentDocumentService.CurrentDocument.Id,
                    _currentDocumentService.CurrentDocument.CurrentSegment.SegmentId));
        }

        private void PublishEditorLayoutInvalidated()
        {
            // The event carries no payload. It only signals that the layout must be refreshed.
            _eventAggregator.GetEvent<EditorLayoutInvalidatedEvent>().Publish(null);
        }
    }
}

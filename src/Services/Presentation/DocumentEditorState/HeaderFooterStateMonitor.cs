/*
 * Keeps the editor's header and footer capability in step with the type of the current segment. A
 * change of current segment, or a type change in that same segment, leads into one private
 * Handle(Guid). That method asks the segment hierarchy service for the segment's type and sets the
 * capability to Enabled for section types and Disabled otherwise. The type-change handler first
 * drops events that belong to another document or another segment. The assignment to the editor
 * runs through _context.Invoke rather than being made directly.
 */
namespace Services.Presentation.DocumentEditorState
{
    using System;
    using Common;
    using Common.Events;
    using global::Services.Contracts.CurrentDocument;
    using Data;
    using Data.DocumentSegments;
    using Data.Events;
    using DevExpress.XtraRichEdit;
    using DocumentSegments.Contracts;
    using DocumentSegments.Contracts.CommandsAndQueries;
    using EnsureThat;

    /// <summary>
    /// Turns header and footer editing on in the editor only when the current segment is a section.
    /// </summary>
    internal sealed class HeaderFooterStateMonitor :
        IHandles<CurrentDocumentSegmentChangedEvent>,
        IHandles<DocumentSegments.Contracts.Events.SegmentTypeChangedEvent>
    {
        private readonly INewCurrentDocumentEditorService _currentDocumentEditorService;
        private readonly ICurrentDocumentService _currentDocumentService;
        private readonly IRaSegmentHierarchyService _segmentHierarchyService;
        private readonly IContext _context;

        public HeaderFooterStateMonitor(
            INewCurrentDocumentEditorService currentDocumentEditorService,
            ICurrentDocumentService currentDocumentService,
            IRaSegmentHierarchyService segmentHierarchyService,
            IContext context)
        {
            Ensure.That(currentDocumentEditorService).IsNotNull(nameof(currentDocumentEditorService));
            Ensure.That(currentDocumentService).IsNotNull(nameof(currentDocumentService));
            Ensure.That(segmentHierarchyService).IsNotNull(nameof(segmentHierarchyService));
            Ensure.That(context).IsNotNull(nameof(context));

            _currentDocumentEditorService = currentDocumentEditorService;
            _currentDocumentService = currentDocumentService;
            _segmentHierarchyService = segmentHierarchyService;
            _context = context;
        }

        /// <summary>
        /// The segment-changed event carries the new segment id, so no further filtering is needed
        /// here.
        /// </summary>
        public void Handle(CurrentDocumentSegmentChangedEvent @event)
        {
            Handle(@event.NewSegmentId);
        }

        public void Handle(DocumentSegments.Contracts.Events.SegmentTypeChangedEvent @event)
        {
            // Only a type change in the current segment of the current document sets the capability.
            var document = _currentDocumentService.CurrentDocument;
            // The null check comes first, and the || operator short-circuits, so the document's Id
            // and CurrentSegment are never read when no document is open.
            if (document is null || document.Id != @event.DocumentId || document.CurrentSegment.SegmentId != @event.SegmentId)
            {
                return;
            }

            Handle(@event.SegmentId);
        }

        /// <summary>
        /// Shared by both event handlers. It queries the segment type, then sets the capability on
        /// the current editor.
        /// </summary>
        private void Handle(Guid segmentId)
        {
            // With no document open, the capability is left as it is. This guard must run before
            // GetSegmentType, which reads CurrentDocument.Id.
            if (_currentDocumentService.CurrentDocument is null)
            {
                return;
            }

            var segmentType = GetSegmentType(segmentId);

            // The editor is read before Invoke, so the lambda acts on the editor that is current
            // when the event is handled.
            var editor = _currentDocumentEditorService.CurrentDocumentEditor;

            // Every segment type for which IsSection() is true enables headers and footers, and
            // every other type disables them.
            _context.Invoke(() =>
                editor.DocumentCapabilitiesOptions.HeadersFooters =
                    segmentType.IsSection() ? DocumentCapability.Enabled : DocumentCapability.Disabled);
        }

        /// <summary>
        /// Assumes a current document exists, because it reads CurrentDocument.Id without a null
        /// check.
        /// </summary>
        private SegmentType GetSegmentType(Guid segmentId)
        {
            return _segmentHierarchyService.Execute(
                new GetSegmentTypeQuery(_currentDocumentService.CurrentDocument.Id, segmentId));
        }
    }
}

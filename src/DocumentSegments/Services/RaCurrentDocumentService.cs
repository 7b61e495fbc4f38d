/*
 * Exposes the application's current document to the segments feature and changes which segment in
 * it is current. Reads and writes go through the shared current-document service, and the current
 * document is treated as an IRatDocument, so the cast fails if it is some other type. Changing the
 * segment raises domain events around the assignment, so listeners can act both before and after
 * the switch. A segment-hierarchy event from the event aggregator marks the current document
 * dirty.
 */
namespace DocumentSegments.Services
{
    using DocumentSegments.Contracts;
    using DocumentSegments.Events;
    using DocumentSegments.Models;
    using EnsureThat;
    using System;
    using Data;
    using Data.DocumentSegments;
    using Common.Events;
    using Data.Events;
    using Prism.Events;
    using Unity;
    using Unity.Resolution;
    using global::Services.Contracts.CurrentDocument;
    using global::Services.Contracts.Events;
    using Prism;

    internal sealed class RaCurrentDocumentService : IRaCurrentDocumentService
    {
        private readonly ICurrentDocumentService _currentDocumentService;
        private readonly IEventAggregator _eventAggregator;
        private readonly IUnityContainer _container;

        public RaCurrentDocumentService(ICurrentDocumentService currentDocumentService, IEventAggregator eventAggregator, IUnityContainer container)
        {
            Ensure.That(currentDocumentService, nameof(currentDocumentService)).IsNotNull();
            Ensure.That(eventAggregator, nameof(eventAggregator)).IsNotNull();
            Ensure.That(container, nameof(container)).IsNotNull();

            _currentDocumentService = currentDocumentService;
            _eventAggregator = eventAggregator;
            _container = container;

            // The subscription is made once per instance, at construction, so hierarchy changes
            // mark the document dirty from then on.
            AttachHandlers();
        }

        private void AttachHandlers()
        {
            _eventAggregator
                .GetEvent<RaSegmentHierarchyChangedEvent>()
                .Subscribe(OnRaSegmentHierarchyChanged);
        }

        public IRaDocument CurrentDocument
        {
            get
            {
                var currentDocument = _currentDocumentService.CurrentDocument;

                if (currentDocument == null)
                {
                    return null;
                }

                var ratDocument = (IRatDocument)currentDocument;

                var segmentHierarchy = ratDocument.DocumentSegments.SegmentHierarchy;
                var documentType = GetDocumentType(ratDocument.Type);

                // Each read resolves a new RaDocument from the container. The three overrides are
                // matched to its constructor parameters by name, so renaming those parameters
                // breaks this call.
                return _container
                    .Resolve<RaDocument>(
                        new ParameterOverride("id", ratDocument.Id),
                        new ParameterOverride("documentType", documentType),
                        new ParameterOverride("segmentHierarchy", segmentHierarchy)
                    );
            }
        }

        public void SetCurrentContent(Guid segmentId)
        {
            // The document must already be set; otherwise this throws InvalidOperationException
            // before any event is raised.
            var currentDocument = (IRatDocument)_currentDocumentService.CurrentDocument;

            if (currentDocument == null)
            {
                throw new InvalidOperationException("Cannot set Current Content because Document is not initialized");
            }

            var segment = currentDocument
                .DocumentSegments
                .Find(segmentId);

            // Read before the assignment below, so it still holds the segment being left.
            var oldSegmentId = GetOldSegmentId();

            // While the segment being left is still current, its styles go to the other segments
            // (DocumentStylesSynchronizationService).
            DomainEvents.Raise(new CurrentDocumentSegmentChangingEvent(segmentId, oldSegmentId: oldSegmentId));
            currentDocument.CurrentSegment = segment;

            // After the switch, listeners are told of the change and then asked to resynchronize
            // tags, in that order.
            DomainEvents.Raise(new CurrentDocumentSegmentChangedEvent(segmentId, oldSegmentId: oldSegmentId));
            DomainEvents.Raise(new CommandThatRequiresTagsSynchronizationExecutedEvent());
        }

        public void SetCurrentHierarchyItemId(Guid currentHierarchyItemId)
        {
            _currentDocumentService.CurrentHierarchyItemId = currentHierarchyItemId;
        }

        private void OnRaSegmentHierarchyChanged(object _)
        {
            // Nothing happens when no document is current.
            _currentDocumentService.CurrentDocument?.MakeDirty();
        }

        /// <summary>
        /// Only Template and Report are mapped; any other value throws InvalidOperationException.
        /// </summary>
        private DocumentSegments.Models.DocumentType GetDocumentType(Data.DocumentType documentType)
        {
            switch (documentType)
            {
                case Data.DocumentType.Template:
                    return DocumentSegments.Models.DocumentType.Template;

                case Data.DocumentType.Report:
                    return DocumentSegments.Models.DocumentType.Report;

                default: throw new InvalidOperationException("Unrecognized DocumentType: " + documentType);
            }
        }

        /// <summary>
        /// Returns null when no segment is current, or when the current segment's id is no longer
        /// found among the document's segments, for example after that segment was removed. Callers
        /// must already have checked that a document is current.
        /// </summary>
        private Guid? GetOldSegmentId()
        {
            var currentDocument = _currentDocumentService.CurrentDocument;
            var currentSegment = currentDocument.CurrentSegment;

            if (currentSegment == null)
            {
                return null;
            }
            var id = currentSegment.SegmentId;

            if (!currentDocument.DocumentSegments.TryFind(id, out _))
            {
                return null;
            }

            return id;
        }
    }
}

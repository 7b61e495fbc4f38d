/*
 * Keeps the segment hierarchy tree's root in step with the open document's type. CanHandle accepts
 * only events whose DocumentId matches the current document, and Handle then copies the event's
 * new type onto the first root item.
 */
using System.Linq;
using Common.Events;
using Data;
using Data.Events;
using DocumentSegments.Services;
using EnsureThat;

namespace DocumentSegments.ViewModels.Handlers
{
    internal sealed class DocumentTypeChangedHandler : IHandlesWithFilter<DocumentTypeChangedEvent>
    {
        private readonly IRaSegmentHierarchyTreeViewModel _segmentHierarchyTree;
        private readonly IRaCurrentDocumentService _currentDocumentService;

        public DocumentTypeChangedHandler(IRaSegmentHierarchyTreeViewModel segmentHierarchyTree, IRaCurrentDocumentService currentDocumentService)
        {
            Ensure.That(segmentHierarchyTree, nameof(segmentHierarchyTree)).IsNotNull();
            Ensure.That(currentDocumentService, nameof(currentDocumentService)).IsNotNull();

            _segmentHierarchyTree = segmentHierarchyTree;
            _currentDocumentService = currentDocumentService;
        }

        /// <summary>
        /// Events for any other document are rejected here, so a type change there never touches
        /// this tree.
        /// </summary>
        public bool CanHandle(DocumentTypeChangedEvent @event)
        {
            return _currentDocumentService.CurrentDocument.Id == @event.DocumentId;
        }

        public void Handle(DocumentTypeChangedEvent @event)
        {
            // First throws InvalidOperationException if Root is empty.
            var root = _segmentHierarchyTree.Root.First();
            // Each enum member is mapped case by case; a value other than Template or Report
            // leaves the root's type unchanged.
            switch (@event.NewDocumentType)
            {
                case Data.DocumentType.Template:
                    root.DocumentType = DocumentType.Template;
                    break;
                case Data.DocumentType.Report:
                    root.DocumentType = DocumentType.Report;
                    break;
            }
        }
    }
}

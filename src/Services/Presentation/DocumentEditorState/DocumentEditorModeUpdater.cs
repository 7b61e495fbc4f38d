/*
 * Maps the current document to an editor mode and stores it in the editor state: NoDocument when
 * nothing is open, Editable when the document is unlinked, and EditableLinkedToTemplate or
 * ReadOnly for a template-linked document, decided by a segment hierarchy query on its current
 * segment. Update takes no arguments and rereads everything on each call, so callers can invoke it
 * after any relevant change. The mode is written through SetDocumentEditorMode, whose setter
 * raises notifications only when the value differs.
 */
using DocumentSegments.Contracts.CommandsAndQueries;

namespace Services.Presentation.DocumentEditorState
{
    using Contracts;
    using global::Services.Contracts.CurrentDocument;
    using Data;
    using DocumentSegments.Contracts;
    using EnsureThat;

    /// <summary>
    /// Works out the editor mode from the current document and its template link.
    /// </summary>
    internal sealed class DocumentEditorModeUpdater : IDocumentEditorModeUpdater
    {
        /// <summary>
        /// This receives the computed mode, and repeated equal values raise nothing.
        /// </summary>
        private readonly IDocumentEditorStateInternal _documentEditorState;
        private readonly ICurrentDocumentService _currentDocumentService;
        /// <summary>
        /// Queried only for template-linked documents, to ask whether the current segment may be
        /// edited.
        /// </summary>
        private readonly IRaSegmentHierarchyService _segmentHierarchyService;

        public DocumentEditorModeUpdater(
            IDocumentEditorStateInternal documentEditorState,
            ICurrentDocumentService currentDocumentService,
            IRaSegmentHierarchyService segmentHierarchyService)
        {
            Ensure.That(documentEditorState).IsNotNull(nameof(documentEditorState));
            Ensure.That(currentDocumentService).IsNotNull(nameof(currentDocumentService));
            Ensure.That(segmentHierarchyService).IsNotNull(nameof(segmentHierarchyService));

            _documentEditorState = documentEditorState;
            _currentDocumentService = currentDocumentService;
            _segmentHierarchyService = segmentHierarchyService;
        }

        /// <summary>
        /// Each path ends in exactly one SetDocumentEditorMode call.
        /// </summary>
        public void Update()
        {
            // The document is read once into a local, so the null check and later uses see the
            // same document.
            var document = _currentDocumentService.CurrentDocument;

            // This check comes first so the later code can dereference the document's Id and
            // CurrentSegment.
            if (document is null)
            {
                _documentEditorState.SetDocumentEditorMode(DocumentEditorMode.NoDocument);

                return;
            }

            // Only template-linked documents query per-segment editing rights; an unlinked
            // document is always Editable.
            if (document.IsLinkedToTemplate)
            {
                // For example, a linked document whose segment the query rejects becomes ReadOnly.
                // IsCurrentSegmentEditable then turns false while
                // IsCurrentDocumentLinkedToTemplate stays true.
                _documentEditorState.SetDocumentEditorMode(IsCurrentSegmentEditingAllowed(document)
                    ? DocumentEditorMode.EditableLinkedToTemplate
                    : DocumentEditorMode.ReadOnly);
            }
            else
            {
                _documentEditorState.SetDocumentEditorMode(DocumentEditorMode.Editable);
            }
        }

        private bool IsCurrentSegmentEditingAllowed(IRatDocument document)
        {
            // The answer is for the current segment only, so the mode has to be recomputed when
            // the segment changes.
            return _segmentHierarchyService.Execute(
                new IsSegmentContentAllowedToBeEditedInReportQuery(document.Id, document.CurrentSegment.SegmentId));
        }
    }
}

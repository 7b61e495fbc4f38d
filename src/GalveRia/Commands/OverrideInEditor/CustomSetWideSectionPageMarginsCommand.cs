/*
 * Replaces the enabled rule of the wide-section-margins command. The command stays available in
 * any editable editor; in a read-only editor it is available only while the current document
 * segment is a body segment. That segment type comes from a query to the segment hierarchy
 * service, built from the current document's id and its current segment's id.
 */
using EnsureThat;
using DevExpress.Utils.Commands;
using DevExpress.Xpf.RichEdit;
using DevExpress.XtraRichEdit;
using DevExpress.XtraRichEdit.Commands;
using DocumentSegments.Contracts;
using DocumentSegments.Contracts.CommandsAndQueries;
using Services.Contracts.CurrentDocument;

namespace GalveRia.Commands.OverrideInEditor
{
    internal sealed class CustomSetWideSectionPageMarginsCommand : SetWideSectionPageMarginsCommand
    {
        private readonly ICurrentDocumentService _currentDocumentService;
        private readonly IRaSegmentHierarchyService _segmentHierarchyService;

        public CustomSetWideSectionPageMarginsCommand(
            IRichEditControl control,
            ICurrentDocumentService currentDocumentService,
            IRaSegmentHierarchyService segmentHierarchyService)
            : base(control)
        {
            Ensure.That(currentDocumentService, nameof(currentDocumentService)).IsNotNull();
            Ensure.That(segmentHierarchyService, nameof(segmentHierarchyService)).IsNotNull();

            _currentDocumentService = currentDocumentService;
            _segmentHierarchyService = segmentHierarchyService;
        }

        protected override void UpdateUIStateCore(ICommandUIState state)
        {
            // The base state is computed first, and its Enabled value is then overwritten below.
            base.UpdateUIStateCore(state);

            // The && binds tighter than the ||, and the segment query runs only for a read-only
            // control. For example, a read-only editor with no current document gets null, and
            // null == Body is false, so the command is disabled. A control that is not a
            // RichEditControl is always disabled.
            state.Enabled = Control is RichEditControl { ReadOnly: false } ||
                            Control is RichEditControl { ReadOnly: true } &&
                            TryGetCurrentSegmentType() == Data.DocumentSegments.SegmentType.Body;
        }

        /// <summary>
        /// Returns null rather than querying when no document is current.
        /// </summary>
        private Data.DocumentSegments.SegmentType? TryGetCurrentSegmentType()
        {
            var document = _currentDocumentService.CurrentDocument;
            return document == null
                ? default(Data.DocumentSegments.SegmentType?)
                : _segmentHierarchyService.Execute(
                    new GetSegmentTypeQuery(document.Id, document.CurrentSegment.SegmentId));
        }
    }
}

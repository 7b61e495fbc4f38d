/*
 * Extends the editor's section page orientation command so it can still be enabled on a read-only
 * editor when the current segment's type is None. UpdateUIStateCore calls
 * TryGetCurrentSegmentType, which passes the current document's id and current segment id to the
 * segment hierarchy service in a GetSegmentTypeQuery.
 */
using Data;
using Data.DocumentSegments;
using DevExpress.Xpf.RichEdit;
using DevExpress.XtraRichEdit;
using DevExpress.XtraRichEdit.Commands;
using DocumentSegments.Contracts;
using DocumentSegments.Contracts.CommandsAndQueries;
using EnsureThat;
using Services.Contracts.CurrentDocument;

namespace GalveRia.Commands.OverrideInEditor
{
    internal sealed class CustomChangeSectionPageOrientationCommand : ChangeSectionPageOrientationCommand
    {
        private readonly ICurrentDocumentService _currentDocumentService;
        private readonly IRaSegmentHierarchyService _segmentHierarchyService;

        public CustomChangeSectionPageOrientationCommand(IRichEditControl control, ICurrentDocumentService currentDocumentService, IRaSegmentHierarchyService segmentHierarchyService) : base(control)
        {
            Ensure.That(currentDocumentService).IsNotNull();
            Ensure.That(segmentHierarchyService).IsNotNull();

            _currentDocumentService = currentDocumentService;
            _segmentHierarchyService = segmentHierarchyService;
        }

        protected override void UpdateUIStateCore(DevExpress.Utils.Commands.ICommandUIState state)
        {
            base.UpdateUIStateCore(state);

            // Overwrites the base Enabled value. A control other than the WPF RichEditControl
            // disables the command. For a read-only editor, the outcome rests on the segment
            // query, and a null answer keeps the command disabled.
            state.Enabled = Control is RichEditControl richEditControl && (!richEditControl.ReadOnly || TryGetCurrentSegmentType() == SegmentType.None);
        }

        private SegmentType? TryGetCurrentSegmentType()
        {
            // Without an IRatDocument there is no segment to ask about, so null is returned and
            // treated as "not None".
            if (!(_currentDocumentService.CurrentDocument is IRatDocument ratDocument))
                return null;

            return _segmentHierarchyService.Execute(new GetSegmentTypeQuery(ratDocument.Id, ratDocument.CurrentSegment.SegmentId));
        }
    }
}

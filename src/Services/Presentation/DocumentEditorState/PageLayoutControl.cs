/*
 * Computes page-layout permissions from an optional segment type and converts them to the
 * contracts type. A null type, which is passed when no document is open, denies all four
 * permissions.
 */
namespace Services.Presentation.DocumentEditorState
{
    using Data.DocumentSegments;

    internal sealed class PageLayoutControl
    {
        public PageLayoutControl(SegmentType? segmentType)
        {
            // Any section type allows layout changes in general, but size, margins and orientation
            // need exactly Section.
            IsChangeAllowed = segmentType?.IsSection() ?? false;
            // A lifted comparison with null yields false, so a null type also denies size changes.
            // For example, a section type other than Section allows layout changes in general but
            // denies size, margins and orientation.
            IsSizeChangeAllowed = segmentType == SegmentType.Section;
            IsMarginsChangeAllowed = segmentType == SegmentType.Section;
            IsOrientationChangeAllowed = segmentType == SegmentType.Section;
        }

        public bool IsChangeAllowed { get; }

        public bool IsSizeChangeAllowed { get; }

        public bool IsMarginsChangeAllowed { get; }

        public bool IsOrientationChangeAllowed { get; }

        /// <summary>
        /// The arguments are passed by position in the order general, size, margins, orientation,
        /// and that order must match the contracts constructor.
        /// </summary>
        public Contracts.PageLayoutControl ToPageLayoutControl()
        {
            return new Contracts.PageLayoutControl(
                IsChangeAllowed,
                IsSizeChangeAllowed,
                IsMarginsChangeAllowed,
                IsOrientationChangeAllowed);
        }
    }
}

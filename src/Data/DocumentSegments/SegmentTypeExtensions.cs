namespace Data.DocumentSegments
{
    public static class SegmentTypeExtensions
    {
        /// <summary>
        /// Sections start a section of their own in the assembled document, so only they carry
        /// header and footer links and page numbering.
        /// </summary>
        public static bool IsSection(this SegmentType segmentType)
        {
            return segmentType == SegmentType.Section || segmentType == SegmentType.ContinuousSection;
        }
    }
}

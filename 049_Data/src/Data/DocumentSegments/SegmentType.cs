namespace Data.DocumentSegments
{
    /// <summary>
    /// The type of a segment
    /// </summary>
    public enum SegmentType
    {
        Section,
        ContinuousSection,
        Page,
        Paragraph
    }
}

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
        Paragraph,

        // Types of other versions, which 032's editor commands compare against.
        None,
        Body,
        General,
        EditableTable
    }
}

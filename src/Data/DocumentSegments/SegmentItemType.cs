namespace Data.DocumentSegments
{
    public enum SegmentItemType
    {
        /// <summary>
        /// This is a segment
        /// </summary>
        Segment,

        /// <summary>
        /// This is a folder containing either segments or sub folders
        /// </summary>
        Folder
    }
}

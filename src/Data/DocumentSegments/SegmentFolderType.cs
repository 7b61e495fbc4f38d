namespace Data.DocumentSegments
{
    public enum SegmentFolderType
    {
        /// <summary>
        /// This folder only groups up Segments with nothing else in the folder
        /// </summary>
        Grouping,

        /// <summary>
        /// This folder indicates a group of variations
        /// </summary>
        Variation
    }
}

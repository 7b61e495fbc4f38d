namespace Data.Enums
{
    /// <summary>
    /// The type of delete tag operations
    /// </summary>
    public enum TagDeletionTarget
    {
        /// <summary>
        /// Tags is zero, so the default removes only the tags.
        /// </summary>
        Tags,
        TagsAndDataObjects,
        TagsAndDataObjectsWithoutAlternative
    }
}

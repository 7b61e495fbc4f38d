namespace Data.Enums
{
    /// <summary>
    /// The all possible tagging operations used in tagging
    /// </summary>
    public enum TaggingOperation : byte
    {
        /// <summary>
        /// Normal is zero, so the default is ordinary tagging.
        /// </summary>
        Normal,
        AlternateTag,
        EntireRowOrParagraph,
        AutoTag,
        AddTag,
        AddTags,
        ChangeTagAndPeriod,
        ReplaceTagValue,
        Edit
    }
}

namespace Data
{
    /// <summary>
    /// Users can either create their own content or choose to tag existing content. When user chooses to
    /// create there own content the <see cref="TaggingMode"/> is set to <see cref="TaggingMode.CreateContent"/>.
    /// Otherwise when user chooses to tag existing content, <see cref="TaggingMode"/> is set to <see cref="TaggingMode.TagExisting"/>.
    /// </summary>
    public enum TaggingMode : byte
    {
        /// <summary>
        /// CreateContent is zero, so a default value selects creating content.
        /// </summary>
        CreateContent,

        TagExisting,

        // Another version's member, which 032's editor view model names.
        Fixed,
        // Another version's member, which 032's OpenNewDocumentWizardCommand names.
        Free
    }
}

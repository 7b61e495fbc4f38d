namespace Data
{
    public enum RefreshLinksAutoBreakLinkOption : byte
    {
        /// <summary>
        /// Zero is the default, meaning no automatic break option applies.
        /// </summary>
        NotSet = 0,

        UpdateTagsAddOrRemove,

        UpdateConnectionSettings,

        // Other versions' files (032's data connection manager) name this member.
        BreakLinksAndRecreateAnchors,

        // Another version's member, which 032's DeleteSelectedTagsCommand names.
        BreakLinksAutomatically
    }
}

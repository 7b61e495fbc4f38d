using Common;

namespace Data
{
    /// <summary>
    /// Specifies the type of entity only used for document search feature
    /// </summary>
    public enum RecentDocumentsLocationType : byte
    {
        /// <summary>
        /// NotSet has no localized description, unlike the other members.
        /// </summary>
        NotSet,

        [LocalizableDescription("EnumsRecentDocumentsLocationTypeWeb")]
        Web,

        [LocalizableDescription("EnumsRecentDocumentsLocationTypeLocal")]
        Local,

        [LocalizableDescription("EnumsRecentDocumentsLocationTypeNetwork")]
        Network
    }
}

namespace Data
{
    /// <summary>
    /// Result of a directory lookup for a name; when nothing was found, IsAUser and the names carry
    /// no meaning.
    /// </summary>
    public class UserInfo
    {
        /// <summary>
        /// UserOrGroupFoundInActiveDirectory stores whether or not a user or group was found for the given name.
        /// </summary>
        public bool UserOrGroupFoundInActiveDirectory { get; set; }

        /// <summary>
        /// IsAUser stores whether or not the found entry is a user or not.
        /// </summary>
        public bool IsAUser { get; set; }
        public string DisplayName { get; set; }
        public string SAMAccountName { get; set; }

        public UserInfo(bool userOrGroupFoundInActiveDirectory, bool isAUser, string displayName, string samAccountName)
        {
            UserOrGroupFoundInActiveDirectory = userOrGroupFoundInActiveDirectory;
            IsAUser = isAUser;
            DisplayName = displayName;
            SAMAccountName = samAccountName;
        }
    }
}

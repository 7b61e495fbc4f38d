namespace Essbase.Data
{
    /// <summary>Constant values for Essbase Data Connection configuration parameters</summary>
    public static class EssbaseDataConstants
    {
        /// <summary>
        /// These fields are public and not readonly, so any code can reassign them.
        /// </summary>
        public static string DefaultServerName = "{Default}";

        public static string PingUserName = "username";
        public static string PingPassword = "password";
    }
}

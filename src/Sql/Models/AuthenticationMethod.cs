namespace Sql.Models
{
    /// <summary>
    /// Authentication methods available for SQL connection.
    /// </summary>
    public enum AuthenticationMethod
    {
        /// <summary>
        /// Windows authentication.
        /// </summary>
        Windows = 0,

        /// <summary>
        /// SQL Server authentication.
        /// </summary>
        SqlServer = 1,

        /// <summary>
        /// Azure Active Directory password authentication.
        /// </summary>
        AzureAdPassword = 2,
    }
}

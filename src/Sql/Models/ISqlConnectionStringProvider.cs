namespace Sql.Models
{
    using EnsureThat;

    /// <summary>
    /// Provides connection string for SQL connection.
    /// </summary>
    internal interface ISqlConnectionStringProvider
    {
        /// <summary>
        /// Creates connection string.
        /// </summary>
        /// <param name="server">Server.</param>
        /// <param name="initialCatalog">Database.</param>
        /// <param name="authenticationMethod">Authentication method.</param>
        /// <param name="userName">User name.</param>
        /// <param name="password">Password.</param>
        /// <exception cref="ArgumentNullException">Thrown when server is null or empty.</exception>
        /// <exception cref="ArgumentNullException">Thrown when initial catalog is null or empty.</exception>
        /// <exception cref="ArgumentNullException">Thrown when user name is null or empty.</exception>
        /// <exception cref="ArgumentNullException">Thrown when password is null.</exception>
        string CreateConnectionString(
            string server,
            string initialCatalog,
            AuthenticationMethod authenticationMethod,
            string userName,
            string password);
    }
}

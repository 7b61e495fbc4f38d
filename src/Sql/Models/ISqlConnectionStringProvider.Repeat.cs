namespace Sql.Models {
    /// <summary>
    /// Created an SQL connection string based on the provided parameters.
    /// </summary>
    internal interface ISqlConnectionStringProvider {
        string CreateConnectionString(string server, string initialCatalog, AuthenticationMethod authenticationMethod, string userName, string password);
    }
}

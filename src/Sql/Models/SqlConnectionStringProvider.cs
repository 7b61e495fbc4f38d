/*
 * Builds a SQL Server connection string for a server and database, always with read-only
 * application intent, and picks the credential settings from the authentication method.
 */
using System;
using System.Data.SqlClient;

namespace Sql.Models {
  internal sealed class SqlConnectionStringProvider : ISqlConnectionStringProvider {
    public string CreateConnectionString(string server, string initialCatalog, AuthenticationMethod authenticationMethod, string userName, string password) {
      var builder = new SqlConnectionStringBuilder {
        DataSource	      = server,
        InitialCatalog    = initialCatalog,
        ApplicationIntent = ApplicationIntent.ReadOnly 
      };

      // Windows uses integrated security and ignores userName and password. The other two cases
      // pass them through, and Azure AD also selects ActiveDirectoryPassword.
      switch(authenticationMethod) {
        case AuthenticationMethod.Windows:
          builder.IntegratedSecurity = true;
          break;
        case AuthenticationMethod.SqlServer:
          builder.UserID   = userName;
          builder.Password = password;
          break;
        case AuthenticationMethod.AzureAdPassword:
          builder.Authentication = SqlAuthenticationMethod.ActiveDirectoryPassword;
          builder.UserID = userName;
          builder.Password = password;
          break;
        // Any other enum value throws instead of returning a string with no credentials.
        default:
          throw new ArgumentOutOfRangeException(nameof(authenticationMethod), authenticationMethod, null);
      }

      return builder.ConnectionString;
    }
  }
}

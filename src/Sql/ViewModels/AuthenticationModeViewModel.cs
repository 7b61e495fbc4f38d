/*
 * Pairs an authentication method with its localized display text for use in selection lists.
 */
using Common.ViewModelInfrastructure;
using Sql.Models;
using Sql.Properties;
using System;


namespace Sql.ViewModels
{
    public sealed class AuthenticationModeViewModel : ViewModel
    {
        public AuthenticationModeViewModel(AuthenticationMethod authenticationMethod)
        {
            AuthenticationMethod = authenticationMethod;

            // The label is chosen by method: Windows, SQL Server, or Azure AD password. Any other
            // value, including an undefined integer cast to the enum, throws. A new
            // AuthenticationMethod member therefore needs its own case here.
            switch (authenticationMethod)
            {
                case AuthenticationMethod.Windows:
                    Text = Resources.SqlWindowsAuthenticationName;
                    break;
                case AuthenticationMethod.SqlServer:
                    Text = Resources.SqlDatabaseServerAuthenticationName;
                    break;
                case AuthenticationMethod.AzureAdPassword:
                    Text = Resources.SqlAzureAdPasswordAuthenticationName;
                    break;
                default:
                    throw new ArgumentOutOfRangeException("authenticationMethod", authenticationMethod, null);
            }
        }

        public AuthenticationMethod AuthenticationMethod { get; }
        public string Text { get; }
    }
}

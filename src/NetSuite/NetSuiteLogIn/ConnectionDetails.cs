/*
 * Immutable pair of a connection name and its login account, built by the login view model from
 * its connection.
 */
using NetSuite.Data;

namespace NetSuite.NetSuiteLogIn
{
    public class ConnectionDetails
    {
        public ConnectionDetails(string name, LoginAccount account)
        {
            Name = name;
            Account = account;
        }

        public string Name { get; }
        public LoginAccount Account { get; }
    }
}

/*
 * Mutable bundle of the account, the role and the data center domains for one login.
 */
namespace NetSuite.Data
{
    public class NetSuiteLogin
    {
        public LoginAccount account;

        public LoginRole role;

        public LoginDataCenterURLs dataCenterURLs;
    }
}

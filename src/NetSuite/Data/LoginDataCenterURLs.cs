/*
 * Mutable public fields holding three domain strings for one data center.
 */
namespace NetSuite.Data
{
    public class LoginDataCenterURLs
    {
        public string webservicesDomain;

        public string restDomain;

        public string systemDomain;
    }
}

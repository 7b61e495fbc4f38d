using System;
using NetSuite.com.netsuite.webservices;

namespace NetSuite.WebServiceAdaptor
{
    /// <summary>
    /// DataCenterAwareNetSuiteService class is an extension of <see cref="NetSuiteService"/> and
    /// it handles the endpoint URL for network connectivity for NetSuite
    /// </summary>
    internal sealed class DataCenterAwareNetSuiteService : NetSuiteService
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DataCenterAwareNetSuiteService"/> class
        /// </summary>
        /// <param name="account">
        /// The NetSuite account identifier of the account
        /// </param>
        /// <param name="doNotSetUrl">
        /// Indicates if Endpoint URL need to be updated or not.
        /// </param>
        public DataCenterAwareNetSuiteService(string account, bool doNotSetUrl)
        {
            // The default Url set by the generated proxy supplies the path and query that are
            // kept; only the scheme and host are swapped below.
            var originalEndpointUri = new Uri(this.Url);

            //Update the endpoint URI with schema and domain value from data center URL
            if (string.IsNullOrEmpty(account))
            {
                // A null or empty account is replaced so the data center lookup always receives a
                // non-empty account value.
                account = "empty";
            }

            if (!doNotSetUrl)
            {
                // Builds the endpoint from the account's data center domain plus the original
                // path, so the same service path is reached on that account's host.
                var endpointUri =
                    new Uri(
                        getDataCenterUrls(account).dataCenterUrls.webservicesDomain
                        + originalEndpointUri.PathAndQuery);
                this.Url = endpointUri.ToString();
            }
        }
    }
}

using System;
using System.IO;
using System.Runtime.Serialization;
using GalveRia.Tests.Essbase;
using NetSuite;
using NetSuite.DataConnections;
using Xunit;

namespace GalveRia.Tests.NetSuite
{
    /// <summary>
    /// The NetSuite connection's sign-in reaches the NetSuite stand-in (stubs/NetSuiteServer) at
    /// App.config's webServiceUrl, here a free loopback port. The connection is taken without its
    /// constructor: Mono can't build its credentials (they load WPF).
    /// </summary>
    public class NetSuiteServerStandInTests
    {
        [Fact]
        public void TheTokenIsFetchedFromTheRestServiceUnderTheWebServiceUrl()
        {
            var port = EssbaseServerStandInTests.FreePort();
            var dataFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "netsuite-data.json");
            var settings = NetSuiteAppSettings.Current;
            var shipped = settings.WebServiceUrl;
            using (NetSuiteServer.NetSuiteServer.Start(port, dataFile))
            {
                settings.WebServiceUrl = $"http://localhost:{port}/netsuite";
                try
                {
                    var connection = (NetSuiteDataConnection)FormatterServices.GetUninitializedObject(typeof(NetSuiteDataConnection));

                    connection.GetToken("admin@example.com", "password", "TSTDRV1", "3");

                    Assert.Equal("token-1", connection.Token);
                    Assert.Equal("secret-1", connection.TokenSecret);
                }
                finally
                {
                    settings.WebServiceUrl = shipped;
                }
            }
        }
    }
}

using System;
using System.IO;
using System.Linq;
using System.ServiceModel;
using GalveRia.Tests.Essbase;
using HFM.Hfm11124WebService;
using Xunit;

namespace GalveRia.Tests.HFM
{
    /// <summary>
    /// The program's HFM 11.1.2.4 web service client opens an application on the HFM stand-in
    /// (stubs/HfmServer) and reads a cell. The program builds the client from an App.config
    /// endpoint's name, and the shipped App.config names none (a customer's addresses), so the
    /// test hands the client the binding and address such an endpoint would give.
    /// </summary>
    public class HfmServerStandInTests
    {
        [Fact]
        public void TheOpenedApplicationsCellIsReadForAPointOfView()
        {
            var port = EssbaseServerStandInTests.FreePort();
            var dataFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "hfm-data.txt");
            using (HfmServer.HfmServer.Start(port, dataFile))
            {
                var client = new HfmWebServiceClient(new BasicHttpBinding(), new EndpointAddress($"http://localhost:{port}/hfm/HfmWebService"));

                var session = client.openApplication("admin", "password", "HFMCluster", "Comma");
                var data = client.getCellData(session, new[]
                {
                    new pov
                    {
                        account = "Sales", entity = "UnitedStates", icp = "[ICP None]", period = "December", scenario = "Actual",
                        value = "USD", view = "YTD", year = "2025",
                        customDimensionMemberValues = new[] { new customDimensionMemberValue { dimesionName = "Product", memberName = "Golf" } },
                    },
                });

                Assert.Equal("session-comma-1", session.sessionId);
                Assert.Equal("4520000", data.Single().value);
            }
        }
    }
}

using System;
using System.IO;
using System.Linq;
using GalveRia.Tests.Essbase;
using OneStream;
using OneStream.Bindings;
using OneStream.Models;
using OneStream.Services;
using RestSharp;
using Xunit;

namespace GalveRia.Tests.OneStream
{
    /// <summary>
    /// The REST client that OneStreamDataAdaptorModule registers reads a cell from the OneStream
    /// stand-in (stubs/OneStreamServer) at a binding's API URL on a free loopback port. The token
    /// is handed in: the program fetches it from Azure AD's fixed host, which no setting changes.
    /// </summary>
    public class OneStreamServerStandInTests
    {
        [Fact]
        public void TheDataCellAdapterAnswersTheMemberScriptsAmount()
        {
            var port = EssbaseServerStandInTests.FreePort();
            var dataFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "onestream-data.json");
            using (OneStreamServer.OneStreamServer.Start(port, dataFile))
            {
                // The client the module registers as IRestApiService, which its Initialize doesn't
                // reach under Mono.
                var service = JoinedModules.ResolveInternal(OneStreamDataAdaptorModuleTests.StartModule(), "OneStream.Services.RestApiServiceWithTokenRefreshing");
                var execute = typeof(OneStreamDataAdaptorModule).Assembly.GetType("OneStream.Services.IRestApiService").GetMethods()
                    .Single(m => m.Name == "ExecuteRequest" && m.GetParameters().Length == 4)
                    .MakeGenericMethod(typeof(ReadValueResponse));
                var binding = new OneStreamBinding
                {
                    Name = "Local",
                    OneStreamServerUrl = $"http://localhost:{port}/OneStreamWeb/",
                    OneStreamApiUrl = $"http://localhost:{port}/OneStreamApi/api/",
                };
                var request = new RestApi.DataProvider.GetAdoDataSetForAdapter("da_DataCellRetrieval_AS",
                    "REST_CubeName=[GolfStream], REST_MemberScript=[[E#[Houston]:A#[Sales]:S#[Actual]:T#[2025]]]");

                var response = (RestResponse<ReadValueResponse>)JoinedModules.Invoke(execute, service,
                    new object[] { binding, "GolfStream", new Token { TokenType = "Bearer", AccessToken = "token-1" }, request });

                Assert.Equal(125000.5, Convert.ToDouble(response.Data.CellTable.Single().Amount));
            }
        }
    }
}

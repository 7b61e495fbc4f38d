using System;
using System.Reflection;
using System.ServiceModel.Description;
using Essbase.ConfigureParameters;
using Unity;
using Xunit;

namespace GalveRia.Tests.Essbase
{
    /// <summary>
    /// A web connection to Essbase as the program builds it: its three service clients take the
    /// bindings and the essbaseAppSettings the program's App.config ships, through the
    /// configuration provider EssbaseDataAdaptorModule registers. Building the clients sends
    /// nothing, so no server is reached.
    /// </summary>
    public class EssbaseWebConnectionTests
    {
        private const string Url = "http://essbase.invalid/essbase";

        [Fact]
        public void TheServicesAreCalledAtTheUsersUrlWithTheShippedPathsAndTimeouts()
        {
            var provider = EssbaseDataAdaptorModuleTests.CreateContainer().Resolve<IEssbaseConfigurationProvider>();
            var proxyType = typeof(IEssbaseConfigurationProvider).Assembly.GetType("Essbase.Data.Web.WebConnectionProxy", true);

            var proxy = Activator.CreateInstance(proxyType, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null,
                new object[] { Url, "Essbase01", "user", "secret", provider }, null);

            ServiceEndpoint Client(string field)
            {
                var client = proxyType.GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(proxy);
                return (ServiceEndpoint)client.GetType().GetProperty("Endpoint").GetValue(client);
            }

            var query = Client("_queryServiceClient");
            var datasource = Client("_datasourceServiceClient");
            var admin = Client("_adminServiceClient");

            Assert.Equal(Url + "/QueryService", query.Address.Uri.AbsoluteUri);
            Assert.Equal(Url + "/DatasourceService", datasource.Address.Uri.AbsoluteUri);
            Assert.Equal(Url + "/AdminService", admin.Address.Uri.AbsoluteUri);
            Assert.True(provider.QueryServiceTimeout > TimeSpan.Zero);
            Assert.Equal(provider.QueryServiceTimeout, query.Binding.SendTimeout);
            Assert.Equal(provider.DatasourceServiceTimeout, datasource.Binding.ReceiveTimeout);
            Assert.Equal(provider.AdminServiceTimeout, admin.Binding.SendTimeout);
        }
    }
}

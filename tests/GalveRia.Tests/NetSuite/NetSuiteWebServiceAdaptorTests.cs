using System;
using System.Collections.Generic;
using System.Reflection;
using Common.Collections;
using Data;
using NetSuite.Constants;
using NetSuite.Data;
using NetSuite.Helpers;
using NetSuite.Mappers;
using NetSuite.WebServiceAdaptor;
using Prism.Logging;
using Services.Contracts.Data;
using Xunit;
using static GalveRia.Tests.HFM.HfmRefreshLinksTests;

namespace GalveRia.Tests.NetSuite
{
    /// <summary>
    /// The token-based authentication header of the NetSuite web service adaptor, and its cell
    /// reads. The module itself can't be initialised under Mono: it takes the interaction dialog
    /// service, whose contract names WPF's dialog actions, and its connections' credentials load
    /// WPF.
    /// </summary>
    public sealed class NetSuiteWebServiceAdaptorTests
    {
        private sealed class SilentLogger : ILoggerFacade
        {
            public void Log(string message, Category category, Priority priority) { }
        }

        [Fact]
        public void Token_requests_are_signed_with_HMAC_SHA1_over_the_normalized_request()
        {
            var signature = new OAuthBase().GenerateSignature(new Uri("http://photos.example.net/photos?size=original&file=vacation.jpg"),
                "dpf43f3p2l4k3l03", "kd94hf93k423kf44", "nnch734d00sl2jdk", "pfkkdhi9sl3r4s00", "GET", "1191242096", "kllo9940pd9333jh",
                out var normalizedUrl, out var normalizedParameters);

            Assert.Equal("http://photos.example.net/photos", normalizedUrl);
            Assert.Equal("file=vacation.jpg&oauth_consumer_key=dpf43f3p2l4k3l03&oauth_nonce=kllo9940pd9333jh&oauth_signature_method=HMAC-SHA1&oauth_timestamp=1191242096&oauth_token=nnch734d00sl2jdk&oauth_version=1.0&size=original", normalizedParameters);
            Assert.Equal("tR3+Ty81lMeYAr/Fid0kMTYa/WM=", signature);
        }

        [Fact]
        public void A_cell_whose_account_the_chart_of_accounts_no_longer_holds_comes_back_empty_not_as_a_zero_balance()
        {
            // The metadata is set directly, with empty lists, so its chart of accounts doesn't hold
            // the cell's account: a load from the server builds cache items, view models that need
            // WPF's Application.
            var adaptor = new NetSuiteWebServiceAdaptor(Fake<IDataService>(), new SilentLogger());
            adaptor.SetCredentials("token-1", "secret-1", "TSTDRV1", "3");
            typeof(NetSuiteWebServiceAdaptor).GetProperty("MetaData", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(adaptor, new NetSuiteMetadataCache
            {
                Accounts = new List<NetSuiteMetadataCacheItem>(),
                Entities = new List<NetSuiteMetadataCacheItem>(),
                Classifications = new List<NetSuiteMetadataCacheItem>(),
                Departments = new List<NetSuiteMetadataCacheItem>(),
                Locations = new List<NetSuiteMetadataCacheItem>(),
                CustomSegments = new List<CustomSegment>()
            });
            var cell = Fake<IGenericDataObject>();
            cell.TaggingContext = new TaggingContext(new XbrlPeriod { StartDate = new DateTime(2025, 1, 1), EndDate = new DateTime(2025, 12, 31) }, "e1", "u_USD");
            cell.Configuration = new ObservableDictionary<string, string>
            {
                [NetSuiteConstants.Instance.AccountPath] = @"Revenue\Product Sales",
                [NetSuiteConstants.Instance.EntityPath] = "Parent Company",
                [NetSuiteConstants.Instance.ClassificationPath] = "Retail",
                [NetSuiteConstants.Instance.DepartmentPath] = "Finance",
                [NetSuiteConstants.Instance.LocationPath] = "Head Office"
            };

            var value = (ValueItem)adaptor.GetCellData(cell, null);

            Assert.Equal(string.Empty, value.ActualValue);
        }
    }
}

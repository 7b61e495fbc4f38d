using System.Collections.Generic;
using Common;
using Common.Collections;
using Data;
using Data.Interfaces;
using DataAdaptors.Common.Contracts;
using DocumentSegments.Contracts;
using NetSuite;
using NetSuite.Constants;
using NetSuite.Services;
using Services.Contracts;
using Services.Contracts.Data;
using Services.Contracts.Mapping;
using Services.Contracts.Tagging;
using Services.Contracts.Validation;
using Xunit;
using static GalveRia.Tests.HFM.HfmRefreshLinksTests;

namespace GalveRia.Tests.NetSuite
{
    /// <summary>
    /// Tagging with a NetSuite account: the adaptor builds or updates the anchor's data object. Its
    /// services, the anchor and the document answer as the fakes HFM's refresh links tests use.
    /// </summary>
    public class NetSuiteDataTaggingTests
    {
        [Fact]
        public void Tagging_an_account_again_over_a_link_to_the_same_connection_keeps_its_connection_and_dimension_paths()
        {
            var data = Fake<IGenericDataObject>();
            data.Configuration = new ObservableDictionary<string, string>();
            data.Configuration["ConnectionId"] = "42";
            data.Configuration[NetSuiteConstants.Instance.EntityPath] = "Group/Sub";
            var anchor = Fake<ITagAnchor>();
            anchor.Data = data;
            var fresh = Fake<IGenericDataObject>();
            fresh.Configuration = new ObservableDictionary<string, string>();
            var connections = Fake<IRepository<IGenericDataConnection>>(new List<IGenericDataConnection>());
            var adaptor = new NetSuiteDataAdaptor(() => null, () => null, Fake<IGenericDataObjectFactory>(fresh), Fake<IDataService>(), Fake<IMappingService>(),
                Fake<IValidationService>(), Fake<IRaSegmentHierarchyService>(), Fake<IRatDocumentsRepository>(), Fake<IAnchorPositionService>(),
                Fake<ITagAnchorNamingService>(), Fake<IConnectionFactory>());

            var tagged = adaptor.GetDataTagDataObject("netsuite:AccountHeader#Assets/Cash#42", "Cash", Fake<IRatDocument>(connections), null, anchor, false);

            Assert.Same(data, tagged);
            Assert.Equal("42", tagged.Configuration["ConnectionId"]);
            Assert.Equal("Group/Sub", tagged.Configuration[NetSuiteConstants.Instance.EntityPath]);
        }

        [Fact]
        public void Tagging_with_a_type_of_no_known_dimension_leaves_a_link_to_another_connection_as_it_is()
        {
            var data = Fake<IGenericDataObject>();
            data.Configuration = new ObservableDictionary<string, string>();
            data.Configuration["ConnectionId"] = "7";
            var anchor = Fake<ITagAnchor>();
            anchor.Data = data;
            var connections = Fake<IRepository<IGenericDataConnection>>(new List<IGenericDataConnection>());
            var adaptor = new NetSuiteDataAdaptor(() => null, () => null, Fake<IGenericDataObjectFactory>(), Fake<IDataService>(), Fake<IMappingService>(),
                Fake<IValidationService>(), Fake<IRaSegmentHierarchyService>(), Fake<IRatDocumentsRepository>(), Fake<IAnchorPositionService>(),
                Fake<ITagAnchorNamingService>(), Fake<IConnectionFactory>());

            var tagged = adaptor.GetDataTagDataObject("netsuite:RegionHeader#North#42", "North", Fake<IRatDocument>(connections), null, anchor, false);

            Assert.Same(data, tagged);
            Assert.Equal("7", tagged.Configuration["ConnectionId"]);
        }
    }
}

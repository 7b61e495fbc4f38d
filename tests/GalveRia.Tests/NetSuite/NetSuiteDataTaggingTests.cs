/*
 * Drives NetSuiteDataAdaptor's GetDataTagDataObject and GetMappedValueDataObjects with the Answers
 * proxies of the HFM refresh-links tests. The object factory answers one given data object to each
 * call, so a result Same as that object was built anew, while a result Same as the anchor's data
 * was kept. Each tag string ends in a connection id, and the tests set the anchor's ConnectionId
 * equal to it or different from it to choose between keeping the link and rebuilding it from the
 * selected connection.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Reflection;
using System.Runtime.Serialization;
using Common;
using Common.Collections;
using Data;
using Data.Interfaces;
using DataAdaptors.Common.Contracts;
using DataAdaptors.Common.GenericDataConnection;
using DocumentSegments.Contracts;
using NetSuite;
using NetSuite.Constants;
using NetSuite.Data;
using NetSuite.DataConnections;
using NetSuite.Mappers;
using NetSuite.Services;
using Services.Contracts;
using Services.Contracts.Data;
using Services.Contracts.Mapping;
using Services.Contracts.Tagging;
using Services.Contracts.Validation;
using TaxonomyData;
using TaxonomyData.Enums;
using Xunit;
using static GalveRia.Tests.HFM.HfmRefreshLinksTests;
using CurrentDocument = GalveRia.Tests.GalveRia.CurrentDocument;

namespace GalveRia.Tests.NetSuite
{
    /// <summary>
    /// Tagging with a NetSuite account: the adaptor builds or updates the anchor's data object. Its
    /// services, the anchor and the document answer as the fakes HFM's refresh links tests use.
    /// </summary>
    public class NetSuiteDataTaggingTests
    {
        /// <summary>
        /// Each factory call answers fresh, or null when none is given; every other service answers
        /// the default of the asked return type.
        /// </summary>
        private static NetSuiteDataAdaptor Adaptor(IGenericDataObject fresh = null) =>
            new NetSuiteDataAdaptor(() => null, () => null, Fake<IGenericDataObjectFactory>(fresh), Fake<IDataService>(), Fake<IMappingService>(),
                Fake<IValidationService>(), Fake<IRaSegmentHierarchyService>(), Fake<IRatDocumentsRepository>(), Fake<IAnchorPositionService>(),
                Fake<ITagAnchorNamingService>(), Fake<IConnectionFactory>());

        [Fact]
        public void Tagging_an_account_again_over_a_link_to_the_same_connection_keeps_its_connection_and_dimension_paths()
        {
            // The existing link already points at connection 42, the id the tag ends in, and
            // carries an entity path.
            var data = Fake<IGenericDataObject>();
            data.Configuration = new ObservableDictionary<string, string>();
            data.Configuration["ConnectionId"] = "42";
            data.Configuration[NetSuiteConstants.Instance.EntityPath] = "Group/Sub";
            var anchor = Fake<ITagAnchor>();
            anchor.Data = data;
            var fresh = Fake<IGenericDataObject>();
            fresh.Configuration = new ObservableDictionary<string, string>();
            // Every call on this repository fake answers the empty list.
            var connections = Fake<IRepository<IGenericDataConnection>>(new List<IGenericDataConnection>());
            var adaptor = Adaptor(fresh);

            var tagged = adaptor.GetDataTagDataObject("netsuite:AccountHeader#Assets/Cash#42", "Cash", Fake<IRatDocument>(connections), null, anchor, false);

            // The anchor's own object comes back, with connection and entity path untouched,
            // rather than the factory's fresh one.
            Assert.Same(data, tagged);
            Assert.Equal("42", tagged.Configuration["ConnectionId"]);
            Assert.Equal("Group/Sub", tagged.Configuration[NetSuiteConstants.Instance.EntityPath]);
        }

        [Fact]
        public void Tagging_with_a_type_of_no_known_dimension_leaves_a_link_to_another_connection_as_it_is()
        {
            // The link points at connection 7 while the tag ends in 42.
            var data = Fake<IGenericDataObject>();
            data.Configuration = new ObservableDictionary<string, string>();
            data.Configuration["ConnectionId"] = "7";
            var anchor = Fake<ITagAnchor>();
            anchor.Data = data;
            var connections = Fake<IRepository<IGenericDataConnection>>(new List<IGenericDataConnection>());
            // No fresh object is given, so the factory fake answers null to each call.
            var adaptor = Adaptor();

            // RegionHeader is a type of no known dimension, so the differing connection id does
            // not lead to a rebuilt link.
            var tagged = adaptor.GetDataTagDataObject("netsuite:RegionHeader#North#42", "North", Fake<IRatDocument>(connections), null, anchor, false);

            Assert.Same(data, tagged);
            Assert.Equal("7", tagged.Configuration["ConnectionId"]);
        }

        [Fact]
        public void Tagging_an_account_over_a_link_to_a_connection_with_other_settings_builds_the_new_link_from_the_selected_connection()
        {
            // Builds a connection without running its constructor, so Configuration's backing
            // field and UniqueId are set by reflection before the settings and the one custom
            // segment are filled in.
            NetSuiteDataConnection Connection(string id, string account, string segment)
            {
                var connection = (NetSuiteDataConnection)FormatterServices.GetUninitializedObject(typeof(NetSuiteDataConnection));
                typeof(GenericDataConnection).GetField("<Configuration>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(connection, new ObservableDictionary<string, string>());
                typeof(GenericDataConnection).GetProperty(nameof(connection.UniqueId)).SetValue(connection, id);
                connection.ConnectionType = NetSuiteDataAdaptor.Info.AdaptorName;
                connection.Configuration["AccountName"] = account;
                connection.Configuration["RoleName"] = "Administrator";
                // The single custom segment's label names the path key that a link through this
                // connection gets.
                connection.MetaData = new NetSuiteMetadataCache { CustomSegments = new List<CustomSegment> { new CustomSegment { Label = segment } } };
                return connection;
            }

            var data = Fake<IGenericDataObject>();
            data.Configuration = new ObservableDictionary<string, string>();
            data.Configuration["ConnectionId"] = "7";
            var anchor = Fake<ITagAnchor>();
            anchor.Data = data;
            var fresh = Fake<IGenericDataObject>();
            fresh.Configuration = new ObservableDictionary<string, string>();
            // Connection 7, which the anchor uses, has account TSTDRV1 and segment Region;
            // connection 42, named by the tag, has account TSTDRV2 and segment Project.
            var connections = Fake<IRepository<IGenericDataConnection>>(new List<IGenericDataConnection> { Connection("7", "TSTDRV1", "Region"), Connection("42", "TSTDRV2", "Project") });
            var document = CurrentDocument.Document(("Connections", connections), ("Entities", new ObservableCollection<XbrlEntity> { new XbrlEntity() }));
            var adaptor = Adaptor(fresh);

            var tagged = adaptor.GetDataTagDataObject("netsuite:AccountHeader#Assets/Cash#42", "Cash", document, null, anchor, false);

            // The link is built anew on the factory's object rather than edited in place.
            Assert.Same(fresh, tagged);
            Assert.Equal("42", tagged.Configuration["ConnectionId"]);
            // Connection 42's segment label Project becomes key ProjectPath with value [Project],
            // and connection 7's Region leaves no RegionPath behind.
            Assert.Equal("[Project]", tagged.Configuration["ProjectPath"]);
            Assert.False(tagged.Configuration.ContainsKey("RegionPath"));
        }

        [Fact]
        public void Completing_a_link_in_a_document_whose_periods_are_the_default_opening_closing_and_movement_keeps_its_paths()
        {
            // The three periods are the document's defaults in the current category: an opening
            // instant at the start date, a closing instant at the end date and a duration.
            var closing = new XbrlPeriod { IsDefault = true, Role = PeriodRole.EndDate, Type = PeriodType.Instant, CategoryId = XbrlPeriod.CurrentPeriodCategoryId };
            var periods = new ObservableCollection<XbrlPeriod>
            {
                new XbrlPeriod { IsDefault = true, Role = PeriodRole.StartDate, Type = PeriodType.Instant, CategoryId = XbrlPeriod.CurrentPeriodCategoryId },
                closing,
                new XbrlPeriod { IsDefault = true, Role = PeriodRole.NotApplicable, Type = PeriodType.Duration, CategoryId = XbrlPeriod.CurrentPeriodCategoryId }
            };
            // The factory answers this clone to each call; it already holds account, department,
            // classification, location and entity paths and a context on the closing period and
            // entity E1.
            var clone = Fake<IGenericDataObject>();
            clone.Configuration = new ObservableDictionary<string, string>();
            clone.Configuration[NetSuiteConstants.Instance.AccountPath] = "Assets/Cash";
            clone.Configuration[NetSuiteConstants.Instance.DepartmentPath] = "Sales";
            clone.Configuration[NetSuiteConstants.Instance.ClassificationPath] = "Retail";
            clone.Configuration[NetSuiteConstants.Instance.LocationPath] = "North";
            clone.Configuration[NetSuiteConstants.Instance.EntityPath] = "Group/Sub";
            clone.TaggingContext = new TaggingContext(closing, "E1");
            // A bare connection: constructor skipped and no field set.
            var connection = (NetSuiteDataConnection)FormatterServices.GetUninitializedObject(typeof(NetSuiteDataConnection));
            var adaptor = Adaptor(clone);

            var mapped = adaptor.GetMappedValueDataObjects(Fake<IGenericDataObject>(), CurrentDocument.Document(("Periods", periods)), connection);

            // The completed object is the clone, its entity and account paths as they were.
            Assert.Same(clone, mapped);
            Assert.Equal("Group/Sub", mapped.Configuration[NetSuiteConstants.Instance.EntityPath]);
            Assert.Equal("Assets/Cash", mapped.Configuration[NetSuiteConstants.Instance.AccountPath]);
        }

        [Fact]
        public void Tagging_a_new_account_in_a_document_with_two_entities_builds_its_link()
        {
            // Connection 42 with no custom segments, built the same way as in the test above.
            var connection = (NetSuiteDataConnection)FormatterServices.GetUninitializedObject(typeof(NetSuiteDataConnection));
            typeof(GenericDataConnection).GetField("<Configuration>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(connection, new ObservableDictionary<string, string>());
            typeof(GenericDataConnection).GetProperty(nameof(connection.UniqueId)).SetValue(connection, "42");
            connection.ConnectionType = NetSuiteDataAdaptor.Info.AdaptorName;
            connection.MetaData = new NetSuiteMetadataCache { CustomSegments = new List<CustomSegment>() };
            var fresh = Fake<IGenericDataObject>();
            fresh.Configuration = new ObservableDictionary<string, string>();
            var connections = Fake<IRepository<IGenericDataConnection>>(new List<IGenericDataConnection> { connection });
            // Two entities in the document and no anchor, so there is no existing link to keep.
            var document = CurrentDocument.Document(("Connections", connections), ("Entities", new ObservableCollection<XbrlEntity> { new XbrlEntity(), new XbrlEntity() }));
            var adaptor = Adaptor(fresh);

            var tagged = adaptor.GetDataTagDataObject("netsuite:AccountHeader#Assets/Cash#42", "Cash", document, null, null, false);

            Assert.Same(fresh, tagged);
            Assert.Equal("42", tagged.Configuration["ConnectionId"]);
            // The account path is the tag's middle part, Assets/Cash, and the connection id its
            // last part, 42.
            Assert.Equal("Assets/Cash", tagged.Configuration[NetSuiteConstants.Instance.AccountPath]);
        }
    }
}

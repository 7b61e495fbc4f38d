/*
 * Links document tag anchors to cells of an HFM connection and keeps their values in step with it.
 * GetDataTagDataObject splits a tag type string of the form "prefix#dimensionPath#connectionId",
 * picks a connection, writes dimension paths onto either the anchor's existing data or a fresh
 * Account object, and can read the cell value at once. GetMappedValueDataObjects builds a clone of
 * a data object in which empty scenario, view, ICP, entity, period, year and value paths are
 * filled from the connection's POV settings and from the mapping service, and every cell read in
 * this class goes through such a clone. RefreshLinksValues groups anchors by connection and runs
 * each group in parallel chunks, each with its own session. It converts every reading with
 * GetReadValueDataObject and returns an action item for each value that changed. The chunk tasks
 * share the status item, an atomically incremented item counter and two concurrent bags, one for
 * messages and one for action items.
 */
using EnsureThat;
using Kent.Boogaart.HelperTrinity.Extensions;
using Polly;
using Common.Enums;
using DataAdaptors.Common.Contracts;
using Services.Contracts;
using Services.Contracts.Data;
using Services.Contracts.Mapping;
using Services.Contracts.Tagging;
using Services.Contracts.Validation;
using HFM.Constants;
using HFM.DataConnections;
using HFM.Helpers;
using static HFM.Helpers.Enums;
using HFM.Properties;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System;
using System.ComponentModel;
using System.Configuration;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Security.Principal;
using System.Windows;

namespace HFM
{
    /// <summary>
    /// The base constructor receives every shared service, and this class keeps only the two
    /// configuration view model factories and the anchor naming service. On top of the base it adds
    /// the HFM connection wrapping, the configuration keys, tag resolution and the refresh logic.
    /// </summary>
    [global::Data.LicensedAdaptor]
    public class HFMDataAdaptor : BaseClasses.HFMDataAdaptorBase
    {
        #region  MEMBERS

        /// <summary>
        /// Both the name and the display name come from the provider's ConnectionType constant, so
        /// the text shown for this adaptor is the same as its internal connection type name.
        /// </summary>
        public override string ConnectionTypeName { get; } = HFMConnectionProvider.ConnectionType;
        public override string ConnectionTypeDisplayName { get; } = HFMConnectionProvider.ConnectionType;
        /// <summary>
        /// This is the same provider class whose SupportedConnectionTypes list decides which stored
        /// connections the fallback search in GetDataTagDataObject accepts.
        /// </summary>
        public override Type ConnectionProviderType { get; } = typeof(HFMConnectionProvider);

        /// <summary>
        /// Every key of TypeToDimensionType, such as "hfm:AccountHeader", begins with this same
        /// "hfm" text.
        /// </summary>
        protected override string AdaptorPrefix { get; } = "hfm";
        /// <summary>
        /// Pack URI of the XAML resource dictionary for this adaptor, kept as a fixed string.
        /// </summary>
        protected override string AdaptorResources { get; } = "/GalveRia.Professional;component/src/HFM/AdaptorResources.xaml";


        /// <summary>
        /// The factories are stored rather than their results, so each configuration view model
        /// request calls the factory again and gets whatever instance it produces.
        /// </summary>
        private readonly Func<HFMMultiAdaptorConfigurationViewModel> _hfmMultiAdaptorConfigurationViewModelFactory;
        private readonly Func<HFMDataAdaptorConfigurationViewModel> _hfmDataAdaptorConfigurationViewModelFactory;
        /// <summary>
        /// Used only while building refresh action items, to give each one the anchor's short
        /// container name.
        /// </summary>
        private readonly ITagAnchorNamingService _tagAnchorNamingService;

        #endregion

        #region CONSTRUCTORS
        /// <summary>
        /// Dependencies common to all adaptors go straight to the base constructor. The three
        /// HFM-specific ones are checked before they are stored, so a missing registration fails
        /// when the adaptor is built and not when a view model or refresh is first requested.
        /// </summary>
        public HFMDataAdaptor(
            Func<HFMMultiAdaptorConfigurationViewModel> hfmMultiAdaptorConfigurationViewModelFactory,
            Func<HFMDataAdaptorConfigurationViewModel> hfmDataAdaptorConfigurationViewModelFactory,
            global::Data.Interfaces.IGenericDataObjectFactory genericDataObjectFactory,
            IDataService dataService,
            IMappingService mappingService,
            IValidationService validationService,
            DocumentSegments.Contracts.IRaSegmentHierarchyService segmentHierarchyService,
            global::Data.Interfaces.IRatDocumentsRepository ratDocumentsRepository,
            IAnchorPositionService anchorPositionService,
            ITagAnchorNamingService tagAnchorNamingService)
            : base(genericDataObjectFactory,
                  dataService,
                  mappingService,
                  validationService,
                  segmentHierarchyService,
                  ratDocumentsRepository,
                  anchorPositionService)
        {
            // Ensure.That(...).IsNotNull throws ArgumentNullException with the given parameter
            // name, and all three checks run before any field is assigned.
            Ensure.That(hfmMultiAdaptorConfigurationViewModelFactory, "hfmMultiAdaptorConfigurationViewModelFactory").IsNotNull();
            Ensure.That(hfmDataAdaptorConfigurationViewModelFactory, "hfmDataAdaptorConfigurationViewModelFactory").IsNotNull();
            Ensure.That(tagAnchorNamingService, "tagAnchorNamingService").IsNotNull();

            this._hfmMultiAdaptorConfigurationViewModelFactory = hfmMultiAdaptorConfigurationViewModelFactory;
            this._hfmDataAdaptorConfigurationViewModelFactory = hfmDataAdaptorConfigurationViewModelFactory;
            this._tagAnchorNamingService = tagAnchorNamingService;
        }

        #endregion

        #region PUBLIC METHODS
      
        /// <summary>
        /// Fixed order value for this adaptor, taken from the shared DataAdaptorOrder enumeration.
        /// </summary>
        public override global::Data.Enums.DataAdaptorOrder DisplayOrder { get; } = global::Data.Enums.DataAdaptorOrder.HFM;

        /// <summary>
        /// The stored factory is called on every call; nothing is cached here.
        /// </summary>
        public override global::Data.ISingleDataAdaptorConfigurationViewModel GetSingleConfigurationViewModel()
        {
            return _hfmDataAdaptorConfigurationViewModelFactory();
        }

        /// <summary>
        /// Follows the same pattern as the single view model, but with the multi-adaptor factory.
        /// </summary>
        public override global::Data.IMultipleDataAdaptorConfigurationViewModel GetMultiConfigurationViewModel()
        {
            return _hfmMultiAdaptorConfigurationViewModelFactory();
        }

        /// <summary>
        /// The required keys are added with empty values, so later lookups by these keys find an
        /// entry. Values that already exist are kept.
        /// </summary>
        protected override void AddConfigurationKeys(global::Data.IGenericDataObject dataObject)
        {
            // ConnectionId comes first because GetDataTagDataObject compares it and
            // RefreshLinksValues groups anchors by it through the indexer without any ContainsKey
            // check.
            if (!dataObject.Configuration.ContainsKey("ConnectionId"))
                dataObject.Configuration.Add("ConnectionId", string.Empty);

            // Every key is checked before Add. A key the object already holds, or one that shows
            // up in more than one list, keeps its current value and is never added twice.
            foreach (var configurationPath in HFMConstants.Instance.ConfigurationPaths)
            {
                if (!dataObject.Configuration.ContainsKey(configurationPath))
                    dataObject.Configuration.Add(configurationPath, string.Empty);
            }

            // Labels are seeded the same way as paths, with empty values that callers fill in
            // later.
            foreach (var configurationLabel in HFMConstants.Instance.ConfigurationLabels)
            {
                if (!dataObject.Configuration.ContainsKey(configurationLabel))
                    dataObject.Configuration.Add(configurationLabel, string.Empty);
            }
        }

        /// <summary>
        /// Every connection made through this factory is an HFMDataConnection wrapped around the
        /// given generic connection.
        /// </summary>
        protected override HFMConnectionBase ConnectionFactory(IGenericDataConnection genericConnection)
        {
            return new HFMDataConnection(genericConnection);
        }

        public override global::Data.IGenericDataObject SetDefaultConnection(global::Data.IGenericDataObject returnObj, IEnumerable<IGenericDataConnection> connections)
        {
            // Forwards to the generic SetDefaultConnection with HFMDataConnection as its type
            // argument; the actual choice of connection is made in that method.
            return SetDefaultConnection<HFMDataConnection>(returnObj, connections);
        }

        /// <summary>
        /// The private overload never reassigns statusItem. It only sets its members and calls its
        /// methods, so passing it by ref adds nothing beyond those member changes.
        /// </summary>
        public override IEnumerable<global::Data.RefreshLinksActionItem> RefreshLinksValues(global::Data.IRatDocument document,
            ref global::Data.RefreshLinksStatusItem statusItem,
            List<string> anchorIdsToPerformRefreshLinksOn)
        {
            // A ref parameter cannot be captured by the lambdas that run the parallel chunks, so
            // the private overload takes the status item by value.
            return RefreshLinksValues(document, statusItem, anchorIdsToPerformRefreshLinksOn);
        }

        /// <summary>
        /// Returns the data object to store for a tag. That is the anchor's existing data when it
        /// is kept, a fresh Account object when it is dropped, or null for a non-Account tag whose
        /// data is missing or dropped. The type must contain at least two '#' characters: with none
        /// or only one, the computed Substring length is negative and Substring throws. When
        /// updateValue is true and a connection is found, the cell is read into the returned
        /// object's Value.
        /// </summary>
        public override global::Data.IGenericDataObject GetDataTagDataObject(string type,
            string text,
            global::Data.IRatDocument document,
            global::Data.TaggingContext taggingContext,
            global::Data.ITagAnchor tagAnchor,
            bool updateValue)
        {
            // This is null when there is no anchor or the anchor has no data; later steps treat
            // that case like data that was dropped.
            var returnValue = tagAnchor?.Data;

            // A type with no known prefix gives null here. It then matches no case of the switch
            // below, so the result gets no dimension paths.
            var hfmDimensionType = GetDimensionType(type);

            // Only Account tags get a fresh object to fill. For every other dimension this stays
            // null, so when the existing data is discarded the method returns null.
            var returnTaggingObject = (hfmDimensionType == HFMDimensionType.Account) ? GetDataObject(returnValue, type) : null;

            // Extracts hfm dimension path name and connection id from type
            var startDimensionLocationCharacterPosition = type.IndexOf('#');
            // Example: in "hfm:AccountHeader#Parent/Child#c1" the first '#' is at index 17,
            // because the prefix has 17 characters, and the last '#' is at index 30.
            var endDimensionLocationCharacterPosition = type.LastIndexOf('#');

            // In the example the start is 18 and the length is 30 - 18 = 12, giving
            // "Parent/Child". A '#' inside the path stays part of it, because only the first and
            // last '#' act as separators.
            var dimensionPath = type.Substring(
                startDimensionLocationCharacterPosition + 1,
                endDimensionLocationCharacterPosition - (startDimensionLocationCharacterPosition + 1));

            // Everything after the last '#', which is "c1" in the example. A type that ends in '#'
            // gives an empty id.
            var connectionId = type.Substring(
                  endDimensionLocationCharacterPosition + 1);

            // Stays null until a connection is picked. If it is still null, both the metadata
            // checks and the cell read are skipped.
            HFMDataConnection connectionToUse = null;
            // Set only when an old and a new connection were both resolved, and it then skips the
            // document-wide connection search further down.
            var foundConnection = false;

            // This is true only when existing data already carries a ConnectionId equal to the one
            // in the type string. Null data, a missing key or a different id all make it false.
            var isSameConnection = !(returnValue == null ||
                                     !returnValue.Configuration.ContainsKey("ConnectionId") ||
                                     returnValue.Configuration["ConnectionId"] != connectionId);

            // Stays null for every dimension other than Custom, so the nested custom switch below
            // only acts on Custom tags.
            HFMCustomItemType? customItemType = null;

            if (hfmDimensionType == HFMDimensionType.Custom)
            {
                // The digit of a custom dimension sits at index 16, right after the 16-character
                // prefix "hfm:CustomHeader". For example, "hfm:CustomHeader3#path#id" reads 3,
                // which maps to Custom3. int.Parse throws if that character is not a digit, and
                // any digit other than 1 to 4 leaves customItemType null.
                customItemType = GetCustomItemType(int.Parse(type.Substring(16, 1)));
            }
            else if (hfmDimensionType == HFMDimensionType.Account)
            {
                // Account tags always take the resolution path, even when their existing data
                // points at another connection or at none. That lets an account tag be re-bound to
                // the connection named in the type string.
                isSameConnection = true;
            }

            // For a non-Account tag whose existing data names another connection, nothing below
            // runs, and that data, or null when there is none, is returned unchanged.
            if (isSameConnection)
            {
                // With no existing data there is nothing to keep or drop, so the flow goes
                // straight to seeding the fresh object.
                if (returnValue != null)
                {
                    // An empty or missing ConnectionId means the existing data was never bound. It
                    // is dropped so the fresh object built from the type string is used instead.
                    if (!returnValue.Configuration.ContainsKey("ConnectionId") ||
                        string.IsNullOrEmpty(returnValue.Configuration["ConnectionId"]))
                    {
                        // Use Default Connection
                        returnValue = null;
                    }
                    else if (connectionId != returnValue.Configuration["ConnectionId"])
                    {
                        // Use different connection
                        var currentGenericConnection = document.Connections.Items.FirstOrDefault(c =>
                            c.UniqueId == connectionId &&
                            c.ConnectionType == GetInfo().AdaptorName);

                        // Only Account tags can reach this branch, because for other dimensions
                        // isSameConnection already required the two ids to match. Both connections
                        // here must have this adaptor's own type, while the later fallback search
                        // accepts any supported type.
                        var oldGenericConnection = document.Connections.Items.FirstOrDefault(c =>
                            c.UniqueId == returnValue.Configuration["ConnectionId"] &&
                            c.ConnectionType == GetInfo().AdaptorName);

                        if (oldGenericConnection != null && currentGenericConnection != null)
                        {
                            // Stored connections may not yet be HFMDataConnection instances, so
                            // they are wrapped. While the existing data is kept, the old connection
                            // is used afterwards, so metadata lookups run against the connection the
                            // existing data came from; a dropped object uses the current one.
                            connectionToUse = (oldGenericConnection as HFMDataConnection) ??
                                              new HFMDataConnection(oldGenericConnection);

                            // The connection named in the type string is wrapped the same way as
                            // the old one. It is used for the comparison and, when the settings
                            // differ, as the connection for later lookups.
                            var compareConnection = (currentGenericConnection as HFMDataConnection) ??
                                                    new HFMDataConnection(currentGenericConnection);

                            // Check if connection setting are the same
                            if (!connectionToUse.CheckConnectionEquals(compareConnection))
                            {
                                // When the settings differ, the existing data is dropped. When
                                // they match, it is kept even though its stored ConnectionId still
                                // names the old connection, because nothing below rewrites that
                                // key.
                                returnValue = null;
                                connectionToUse = compareConnection;
                            }

                            // Found new connection
                            foundConnection = true;
                        }
                        else
                        {
                            // If either connection is missing from the document, the existing data
                            // cannot be checked against the new one, so it is rebuilt from
                            // defaults.
                            returnValue = null;
                        }
                    }
                }

                // Use default connection
                if (returnValue == null)
                {
                    // Only the fresh Account object is seeded with the connection, account path,
                    // tagged text and context. For other dimensions a null returnValue stays null.
                    if (hfmDimensionType == HFMDimensionType.Account)
                    {
                        // returnTaggingObject cannot be null here, because this block only runs
                        // for Account, the one dimension for which it was created.
                        returnTaggingObject.Configuration["ConnectionId"] = connectionId;
                        // The full path, for example "Parent/Child", is stored, while the metadata
                        // lookups below use only its last label.
                        returnTaggingObject.Configuration[HFMConstants.Instance.AccountPath] = dimensionPath;
                        // The tagged text is the starting value. A read with updateValue set
                        // replaces it further down.
                        returnTaggingObject.Value = text;
                        returnTaggingObject.TaggingContext = taggingContext;
                    }
                }

                // If no new connection found search connection in document
                if (!foundConnection)
                {
                    // This is reached when no connection pair was resolved above. Any
                    // HFM-supported connection type with the matching id is accepted. If none is
                    // found, no metadata is applied and no value is read.
                    var currentGenericConnection = document.Connections.Items.FirstOrDefault(c =>
                        c.UniqueId == connectionId &&
                        HFMConnectionProvider.SupportedConnectionTypes.Contains(c.ConnectionType));

                    // If no document connection has this id and a supported type, connectionToUse
                    // stays null. The result then keeps only what was seeded above.
                    if (currentGenericConnection != null)
                    {
                        connectionToUse = (currentGenericConnection as HFMDataConnection) ??
                                          new HFMDataConnection(currentGenericConnection);
                    }
                }

                // Everything from here on needs connection metadata, so without a connection the
                // result is returned with no path checks and no read.
                if (connectionToUse != null)
                {
                    switch (hfmDimensionType)
                    {
                        case HFMDimensionType.Account:

                            // A member is looked up by the last label of its path, so
                            // "Parent/Child" is checked as "Child". If the account label is
                            // unknown, no custom defaults are filled in.
                            var accountItem = connectionToUse.MetaData.Account.FindByLabel(dimensionPath.GetLabelsFromPath().Last());
                            // An unknown account label skips both the account path update on kept
                            // data and every custom default.
                            if (accountItem != null)
                            {
                                // Kept data gets the account path from the type string here; a
                                // fresh object already got it when it was seeded.
                                if (returnValue != null)
                                {
                                    returnValue.Configuration[HFMConstants.Instance.AccountPath] = dimensionPath;
                                }

                                // Each of Custom1 to Custom4 defaults to the account's top member
                                // for that dimension. If the account has no top member, the
                                // "[None]" member is used. If neither exists, the custom path is
                                // left as it was. The same three-step rule repeats for each custom
                                // dimension below.
                                var top1 = connectionToUse.MetaData.Custom1.FindById(accountItem.TopCustom1Id);
                                // Get default custom1
                                if (top1 != null)
                                {
                                    // The tree is built only to turn a label into its full path.
                                    // Whichever object is being returned receives that path: the
                                    // fresh object when the existing data was dropped, otherwise
                                    // the existing data.
                                    var custom1 = HFMHelper.TryGetCustomMetadataCacheItemFromTree(top1.Label,
                                        HFMHelper.GenerateTree(connectionToUse.MetaData.Custom1.ToList<object>(),
                                            "pack://application:,,,/GalveRia.HFM;component/Images/HfmCustom.png",
                                            HFMItemType.HFM11121MetaDataItem),
                                        connectionToUse.MetaData.Custom1);

                                    if (returnValue == null)
                                    {
                                        returnTaggingObject.Configuration[HFMConstants.Instance.Custom1Path] =
                                            custom1.Path;
                                    }
                                    else
                                    {
                                        returnValue.Configuration[HFMConstants.Instance.Custom1Path] =
                                            custom1.Path;
                                    }
                                }
                                else
                                {
                                    var customNone =
                                        connectionToUse.MetaData.Custom1.FindByLabel("[None]");
                                    if (customNone != null)
                                    {
                                        var custom1 = HFMHelper.TryGetCustomMetadataCacheItemFromTree(customNone.Label,
                                            HFMHelper.GenerateTree(connectionToUse.MetaData.Custom1.ToList<object>(),
                                                "pack://application:,,,/GalveRia.HFM;component/Images/HfmCustom.png",
                                                HFMItemType.HFM11121MetaDataItem),
                                            connectionToUse.MetaData.Custom1);

                                        if (returnValue == null)
                                        {
                                            returnTaggingObject.Configuration[
                                                    HFMConstants.Instance.Custom1Path] =
                                                custom1.Path;
                                        }
                                        else
                                        {
                                            returnValue.Configuration[
                                                    HFMConstants.Instance.Custom1Path] =
                                                custom1.Path;
                                        }
                                    }
                                }

                                // Get default custom2
                                var top2 = connectionToUse.MetaData.Custom2.FindById(accountItem.TopCustom2Id);
                                if (top2 != null)
                                {
                                    // The whole member tree of the dimension is rebuilt for each
                                    // lookup, so the cost of each call grows with the size of that
                                    // dimension's member list.
                                    var custom2 = HFMHelper.TryGetCustomMetadataCacheItemFromTree(top2.Label,
                                        HFMHelper.GenerateTree(connectionToUse.MetaData.Custom2.ToList<object>(),
                                            "pack://application:,,,/GalveRia.HFM;component/Images/HfmCustom.png",
                                            HFMItemType.HFM11121MetaDataItem),
                                        connectionToUse.MetaData.Custom2);

                                    if (returnValue == null)
                                    {
                                        returnTaggingObject.Configuration[HFMConstants.Instance.Custom2Path] =
                                            custom2.Path;
                                    }
                                    else
                                    {
                                        returnValue.Configuration[HFMConstants.Instance.Custom2Path] =
                                            custom2.Path;
                                    }
                                }
                                else
                                {
                                    var customNone =
                                        connectionToUse.MetaData.Custom2.FindByLabel("[None]");
                                    if (customNone != null)
                                    {
                                        var custom2 = HFMHelper.TryGetCustomMetadataCacheItemFromTree(customNone.Label,
                                            HFMHelper.GenerateTree(connectionToUse.MetaData.Custom2.ToList<object>(),
                                                "pack://application:,,,/GalveRia.HFM;component/Images/HfmCustom.png",
                                                HFMItemType.HFM11121MetaDataItem),
                                            connectionToUse.MetaData.Custom2);

                                        if (returnValue == null)
                                        {
                                            returnTaggingObject.Configuration[
                                                    HFMConstants.Instance.Custom2Path] =
                                                custom2.Path;
                                        }
                                        else
                                        {
                                            returnValue.Configuration[
                                                    HFMConstants.Instance.Custom2Path] =
                                                custom2.Path;
                                        }
                                    }
                                }

                                // Get default custom3
                                var top3 = connectionToUse.MetaData.Custom3.FindById(accountItem.TopCustom3Id);
                                if (top3 != null)
                                {
                                    var custom3 = HFMHelper.TryGetCustomMetadataCacheItemFromTree(top3.Label,
                                        HFMHelper.GenerateTree(connectionToUse.MetaData.Custom3.ToList<object>(),
                                            "pack://application:,,,/GalveRia.HFM;component/Images/HfmCustom.png",
                                            HFMItemType.HFM11121MetaDataItem),
                                        connectionToUse.MetaData.Custom3);

                                    if (returnValue == null)
                                    {
                                        returnTaggingObject.Configuration[HFMConstants.Instance.Custom3Path] =
                                            custom3.Path;
                                    }
                                    else
                                    {
                                        returnValue.Configuration[HFMConstants.Instance.Custom3Path] =
                                            custom3.Path;
                                    }
                                }
                                else
                                {
                                    var customNone =
                                        connectionToUse.MetaData.Custom3.FindByLabel("[None]");
                                    if (customNone != null)
                                    {
                                        var custom3 = HFMHelper.TryGetCustomMetadataCacheItemFromTree(customNone.Label,
                                            HFMHelper.GenerateTree(connectionToUse.MetaData.Custom3.ToList<object>(),
                                                "pack://application:,,,/GalveRia.HFM;component/Images/HfmCustom.png",
                                                HFMItemType.HFM11121MetaDataItem),
                                            connectionToUse.MetaData.Custom3);

                                        if (returnValue == null)
                                        {
                                            returnTaggingObject.Configuration[
                                                    HFMConstants.Instance.Custom3Path] =
                                                custom3.Path;
                                        }
                                        else
                                        {
                                            returnValue.Configuration[
                                                    HFMConstants.Instance.Custom3Path] =
                                                custom3.Path;
                                        }
                                    }
                                }

                                // Get default custom4
                                var top4 = connectionToUse.MetaData.Custom4.FindById(accountItem.TopCustom4Id);
                                if (top4 != null)
                                {
                                    var custom4 = HFMHelper.TryGetCustomMetadataCacheItemFromTree(top4.Label,
                                        HFMHelper.GenerateTree(connectionToUse.MetaData.Custom4.ToList<object>(),
                                            "pack://application:,,,/GalveRia.HFM;component/Images/HfmCustom.png",
                                            HFMItemType.HFM11121MetaDataItem),
                                        connectionToUse.MetaData.Custom4);


                                    if (returnValue == null)
                                    {
                                        returnTaggingObject.Configuration[HFMConstants.Instance.Custom4Path] =
                                            custom4.Path;
                                    }
                                    else
                                    {
                                        returnValue.Configuration[HFMConstants.Instance.Custom4Path] =
                                            custom4.Path;
                                    }
                                }
                                else
                                {
                                    var customNone =
                                        connectionToUse.MetaData.Custom4.FindByLabel("[None]");
                                    if (customNone != null)
                                    {
                                        var custom4 = HFMHelper.TryGetCustomMetadataCacheItemFromTree(customNone.Label,
                                            HFMHelper.GenerateTree(connectionToUse.MetaData.Custom4.ToList<object>(),
                                                "pack://application:,,,/GalveRia.HFM;component/Images/HfmCustom.png",
                                                HFMItemType.HFM11121MetaDataItem),
                                            connectionToUse.MetaData.Custom4);

                                        if (returnValue == null)
                                        {
                                            returnTaggingObject.Configuration[
                                                    HFMConstants.Instance.Custom4Path] =
                                                custom4.Path;
                                        }
                                        else
                                        {
                                            returnValue.Configuration[
                                                    HFMConstants.Instance.Custom4Path] =
                                                custom4.Path;
                                        }
                                    }
                                }
                            }
                            break;
                        case HFMDimensionType.Icp:
                            // For non-account dimensions, the path from the type string is written
                            // only when its last label exists in the connection's metadata and
                            // existing data is being kept. A fresh object is never created for
                            // these dimensions.
                            if (connectionToUse.MetaData.ICPs.FindByLabel(dimensionPath.GetLabelsFromPath().Last()) != null)
                            {
                                if (returnValue != null)
                                {
                                    returnValue.Configuration[HFMConstants.Instance.IcpPath] = dimensionPath;
                                }
                            }

                            break;
                        case HFMDimensionType.Custom:
                            // When the custom digit was outside 1 to 4, customItemType is null and
                            // matches no case, so nothing is written.
                            switch (customItemType)
                            {
                                case HFMCustomItemType.Custom1:
                                    if (connectionToUse.MetaData.Custom1.FindByLabel(dimensionPath.GetLabelsFromPath().Last()) != null)
                                    {
                                        if (returnValue != null)
                                        {
                                            returnValue.Configuration[HFMConstants.Instance.Custom1Path] = dimensionPath;
                                        }
                                    }

                                    break;
                                case HFMCustomItemType.Custom2:
                                    if (connectionToUse.MetaData.Custom2.FindByLabel(dimensionPath.GetLabelsFromPath().Last()) != null)
                                    {
                                        if (returnValue != null)
                                        {
                                            returnValue.Configuration[HFMConstants.Instance.Custom2Path] = dimensionPath;
                                        }
                                    }

                                    break;
                                case HFMCustomItemType.Custom3:
                                    if (connectionToUse.MetaData.Custom3.FindByLabel(dimensionPath.GetLabelsFromPath().Last()) != null)
                                    {
                                        if (returnValue != null)
                                        {
                                            returnValue.Configuration[HFMConstants.Instance.Custom3Path] = dimensionPath;
                                        }
                                    }

                                    break;
                                case HFMCustomItemType.Custom4:
                                    if (connectionToUse.MetaData.Custom4.FindByLabel(dimensionPath.GetLabelsFromPath().Last()) != null)
                                    {
                                        if (returnValue != null)
                                        {
                                            returnValue.Configuration[HFMConstants.Instance.Custom4Path] = dimensionPath;
                                        }
                                    }

                                    break;
                            }

                            break;
                        case HFMDimensionType.Entity:
                            // The entity member list is named Entites, as it stands. Like the
                            // other dimensions, it is matched by the last label of the path.
                            if (connectionToUse.MetaData.Entites.FindByLabel(dimensionPath.GetLabelsFromPath().Last()) != null)
                            {
                                if (returnValue != null)
                                {
                                    returnValue.Configuration[HFMConstants.Instance.EntityPath] = dimensionPath;
                                }
                            }

                            break;
                        case HFMDimensionType.Period:
                            if (connectionToUse.MetaData.Periods.FindByLabel(dimensionPath.GetLabelsFromPath().Last()) != null)
                            {
                                if (returnValue != null)
                                {
                                    returnValue.Configuration[HFMConstants.Instance.PeriodPath] = dimensionPath;
                                }
                            }

                            break;
                        case HFMDimensionType.Year:
                            if (connectionToUse.MetaData.Years.FindByLabel(dimensionPath.GetLabelsFromPath().Last()) != null)
                            {
                                if (returnValue != null)
                                {
                                    returnValue.Configuration[HFMConstants.Instance.YearPath] = dimensionPath;
                                }
                            }

                            break;
                        case HFMDimensionType.Scenario:
                            if (connectionToUse.MetaData.Scenarios.FindByLabel(dimensionPath.GetLabelsFromPath().Last()) != null)
                            {
                                if (returnValue != null)
                                {
                                    returnValue.Configuration[HFMConstants.Instance.ScenarioPath] = dimensionPath;
                                }
                            }

                            break;
                        case HFMDimensionType.View:
                            if (connectionToUse.MetaData.Views.FindByLabel(dimensionPath.GetLabelsFromPath().Last()) != null)
                            {
                                if (returnValue != null)
                                {
                                    returnValue.Configuration[HFMConstants.Instance.ViewPath] = dimensionPath;
                                }
                            }
                            break;
                        case HFMDimensionType.Value:
                            if (connectionToUse.MetaData.Values.FindByLabel(dimensionPath.GetLabelsFromPath().Last()) != null)
                            {
                                if (returnValue != null)
                                {
                                    returnValue.Configuration[HFMConstants.Instance.ValuePath] = dimensionPath;
                                }
                            }
                            break;
                    }

                    // Reading uses a mapped copy of the object, so the POV, entity, period, year
                    // and value defaults fill in empty keys without changing the stored
                    // configuration.
                    if (updateValue)
                    {
                        // Stays empty until GetCellData answers; the formatting below works from
                        // this reading.
                        var readValue = string.Empty;

                        // The object that is read and updated follows the choice made above: the
                        // fresh object when the existing data was dropped, and the kept data
                        // otherwise.
                        if(returnValue == null)
                        {
                            // GetCellData must return a ValueItem. Any other result becomes null
                            // after the "as" cast, and reading FormattedValue then throws.
                            readValue = (connectionToUse.GetCellData(GetMappedValueDataObjects(returnTaggingObject, document, connectionToUse)) as global::Data.ValueItem).FormattedValue;

                            // The data type comes from the tag's own Type, and only a Numeric type
                            // triggers the "0" default below.
                            var dataType = ValidationService.GetTagDataType(returnTaggingObject.Type);
                            var rawValue = readValue ?? string.Empty;
                            var formattedValue = DataService.GetFormatCultureBasedValue(string.Empty, returnTaggingObject.Type, rawValue);
                            // An empty numeric reading is stored as "0" except in DPM documents,
                            // where it stays empty.
                            if (dataType == global::Data.Enums.DataType.Numeric && string.IsNullOrEmpty(formattedValue) && !document.IsDPMDocument)
                                formattedValue = "0";

                            returnTaggingObject.Value = formattedValue;
                        }
                        else
                        {
                            // Kept data is read through its own mapped clone, so the dimension
                            // paths it already stores take precedence over the connection's
                            // defaults.
                            readValue = (connectionToUse.GetCellData(GetMappedValueDataObjects(returnValue, document, connectionToUse)) as global::Data.ValueItem).FormattedValue;

                            var dataType = ValidationService.GetTagDataType(returnValue.Type);
                            var rawValue = readValue ?? string.Empty;
                            var formattedValue = DataService.GetFormatCultureBasedValue(string.Empty, returnValue.Type, rawValue);
                            if (dataType == global::Data.Enums.DataType.Numeric && string.IsNullOrEmpty(formattedValue) && !document.IsDPMDocument)
                                formattedValue = "0";

                            // Only Value changes on the kept object; its configuration keeps what
                            // was written above.
                            returnValue.Value = formattedValue;
                        }
                    }
                }
            }

            // For a non-Account tag with no kept data, returnTaggingObject is null as well, so
            // null is returned.
            if (returnValue == null)
            {
                returnValue = returnTaggingObject;
            }

            return returnValue;
        }

        #endregion

        #region HELPER MEMBERS

        #region PRIVATE STATIC

        /// <summary>
        /// The dictionary is only enumerated, never looked up by key, so matching depends on the
        /// keys' text and not on the dictionary's comparer. None of these keys is a prefix of
        /// another: for example "hfm:ValueHeader" and "hfm:ViewHeader" differ before either one
        /// ends.
        /// </summary>
        private static readonly IReadOnlyDictionary<string, HFMDimensionType> TypeToDimensionType = new Dictionary
            <string, HFMDimensionType>
            {
                { "hfm:AccountHeader", HFMDimensionType.Account },
                { "hfm:CustomHeader", HFMDimensionType.Custom },
                { "hfm:EntityHeader", HFMDimensionType.Entity },
                { "hfm:ICPHeader", HFMDimensionType.Icp },
                { "hfm:ViewHeader", HFMDimensionType.View},
                { "hfm:ValueHeader", HFMDimensionType.Value},
                { "hfm:YearHeader", HFMDimensionType.Year },
                { "hfm:PeriodHeader", HFMDimensionType.Period },
                { "hfm:ScenarioHeader", HFMDimensionType.Scenario },
            };

        #endregion

        #region PUBLIC STATIC


        /// <summary>
        /// Each call scans all nine entries against the full type string, for example
        /// "hfm:CustomHeader2#path#id", which matches only "hfm:CustomHeader".
        /// </summary>
        public static HFMDimensionType? GetDimensionType(string typeName)
        {
            // Matching is by case-insensitive prefix, so suffixes such as the custom digit or the
            // '#' parts are ignored. SingleOrDefault throws if two keys are prefixes of the same
            // type string, so new keys must never be prefixes of one another. When nothing
            // matches, the result is null.
            return TypeToDimensionType.Where(dt => typeName.StartsWith(dt.Key, StringComparison.InvariantCultureIgnoreCase)).Select(dt => (HFMDimensionType?)dt.Value).SingleOrDefault();
        }

        /// <summary>
        /// Turns the custom digit into the matching member list selector, for example 2 into
        /// Custom2. Any other number, such as 0 or 5, returns null.
        /// </summary>
        public static HFMCustomItemType? GetCustomItemType(int customDimensionIndex)
        {
            switch (customDimensionIndex)
            {
                case 1:
                    return HFMCustomItemType.Custom1;
                case 2:
                    return HFMCustomItemType.Custom2;
                case 3:
                    return HFMCustomItemType.Custom3;
                case 4:
                    return HFMCustomItemType.Custom4;
            }

            return null;
        }

        #endregion

        #region PUBLIC

        /// <summary>
        /// Bridges the base signature to the HFM overload. A connection that is not an
        /// HFMDataConnection becomes null through the "as" cast, so the overload returns the clone
        /// with no defaults filled.
        /// </summary>
        public override global::Data.IGenericDataObject GetMappedValueDataObjects(global::Data.IGenericDataObject genericDataObject, global::Data.IRatDocument document,
            HFMConnectionBase hfmConnectionBase)
        {
            return GetMappedValueDataObjects(genericDataObject, document, hfmConnectionBase as HFMDataConnection);
        }

        /// <summary>
        /// Fills empty paths in a fixed order: scenario, view and ICP come from the connection's
        /// POV settings; entity comes from the mapped entity identifier; period and year come from
        /// mappings keyed by the default period's month and year; value comes from the unit
        /// mapping. The period category lookups run whenever a connection is given, even when every
        /// path is already set.
        /// </summary>
        public global::Data.IGenericDataObject GetMappedValueDataObjects(global::Data.IGenericDataObject genericDataObject, global::Data.IRatDocument document,
            HFMDataConnection hfmConnection)
        {
            // The work is done on a clone, so the defaults filled in below never change the
            // anchor's own data. Only keys that are empty are filled; values already set always
            // win.
            var returnValue = GenericDataObjectFactory.Clone(genericDataObject);

            // Without a connection nothing is filled, and the clone is returned as it was copied.
            if (hfmConnection != null)
            {
                // These lookups assume the keys exist in the configuration. AddConfigurationKeys
                // makes sure they do for objects created by this adaptor.
                if (string.IsNullOrEmpty(returnValue.Configuration[HFMConstants.Instance.ScenarioPath]))
                {
                    // Scenario, view and ICP fall back directly to the connection's POV settings,
                    // with no mapping involved.
                    returnValue.Configuration[HFMConstants.Instance.ScenarioPath] = hfmConnection.Configuration["POV_Scenario_Path"];
                }

                if (string.IsNullOrEmpty(returnValue.Configuration[HFMConstants.Instance.ViewPath]))
                {
                    returnValue.Configuration[HFMConstants.Instance.ViewPath] = hfmConnection.Configuration["POV_View_Path"];
                }

                if (string.IsNullOrEmpty(returnValue.Configuration[HFMConstants.Instance.IcpPath]))
                {
                    returnValue.Configuration[HFMConstants.Instance.IcpPath] = hfmConnection.Configuration["POV_ICP_Path"];
                }

                if (string.IsNullOrEmpty(returnValue.Configuration[HFMConstants.Instance.EntityPath]))
                {
                    // Single requires exactly one document entity with the tagging context's
                    // EntityId. It throws on none or on duplicates.
                    var taggingEntity = document.Entities.Where(
                            entity => entity.Id == returnValue.TaggingContext.EntityId)
                        .Single();

                    // The mapping is keyed by this connection's UniqueId and the entity's
                    // identifier, so each connection can map the same entity to a different label.
                    var mappedValue = MappingService.GetMappedValue(global::Data.MappingIdentifierType.EntityIdentifier,
                        hfmConnection.UniqueId, taggingEntity.EntityIdentifier, false);

                    // An empty mapping leaves the entity path empty.
                    if (!string.IsNullOrEmpty(mappedValue))
                    {
                        // check for entity name or path
                        var mappedValueParts = mappedValue.Split(new [] { '.' });
                        var parentEntityLabel = string.Empty;
                        var childEntityLabel = string.Empty;

                        // A dotted value such as "Parent.Child" is read as a parent and a child
                        // label, and any parts after the second are ignored. An unknown parent
                        // gives "Child" alone, and an unknown child gives "Parent/".
                        if (mappedValueParts.Count() > 1)
                        {
                            var parentEntity = hfmConnection.MetaData.Entites.FindByLabel(mappedValueParts[0]);

                            if (parentEntity != null)
                            {
                                parentEntityLabel = parentEntity.Label;
                            }

                            var childtEntity = hfmConnection.MetaData.Entites.FindByLabel(mappedValueParts[1]);

                            if (childtEntity != null)
                            {
                                childEntityLabel = childtEntity.Label;
                            }
                        }
                        else
                        {
                            // A single part, such as "Child", is treated as the entity label
                            // alone, with no parent.
                            var childtEntity = hfmConnection.MetaData?.Entites.FindByLabel(mappedValueParts[0]);

                            if (childtEntity != null)
                            {
                                childEntityLabel = childtEntity.Label;
                            }
                        }

                        // Example: parent "P" and child "C" give "P/C", a child only gives "C",
                        // and two unknown labels give an empty path.
                        var entityPathBuilder = new StringBuilder();

                        if (!string.IsNullOrEmpty(parentEntityLabel))
                        {
                            entityPathBuilder.AppendFormat("{0}/", parentEntityLabel);
                        }

                        entityPathBuilder.Append(childEntityLabel);

                        returnValue.Configuration[HFMConstants.Instance.EntityPath] = entityPathBuilder.ToString();
                    }
                }

                // Single requires exactly one period with the context's PeriodId. It also requires
                // exactly one default closing instant period in that period's category. That
                // period's start date supplies the mapping keys even when the period and year
                // paths are already set.
                var taggingContextPeriodCategory = document.Periods.Where(
                        period => period.Id == returnValue.TaggingContext.PeriodId)
                            .Select(period => period.CategoryId).Single();

                var hfmPeriod = document.Periods.Where(period =>
                    period.Type == TaxonomyData.Enums.PeriodType.Instant &&
                    period.Role == TaxonomyData.PeriodRole.EndDate &&
                    period.IsDefault &&
                    period.CategoryId == taggingContextPeriodCategory).Single();

                // Month and year are unpadded invariant digits, for example March 2023 gives "3"
                // and "2023". Mappings must be keyed in this form.
                var hfmMonthFormat = hfmPeriod.StartDate.Month.ToString();
                // The year key is the full four-digit year as produced by ToString, such as
                // "2023".
                var hfmYearFormat = hfmPeriod.StartDate.Year.ToString();

                // For example, a default period starting in March looks up the PeriodMonth mapping
                // for key "3" on this connection, and that mapping must name a period label.
                if (string.IsNullOrEmpty(returnValue.Configuration[HFMConstants.Instance.PeriodPath]))
                {
                    // The mapped label only takes effect if the connection's metadata knows it. An
                    // unmapped or unknown label leaves the path empty.
                    var mappedValue = MappingService.GetMappedValue(global::Data.MappingIdentifierType.PeriodMonth,
                        hfmConnection.UniqueId, hfmMonthFormat, false);

                    if (!string.IsNullOrEmpty(mappedValue))
                    {
                        // The mapped label must also exist in the connection's period metadata, or
                        // the path stays empty.
                        var value = hfmConnection.MetaData?.Periods.FindByLabel(mappedValue);

                        if (value != null)
                        {
                            // The label is turned into its full tree path, and that path is what
                            // gets stored.
                            returnValue.Configuration[HFMConstants.Instance.PeriodPath] =
                                HFMHelper.TryGetCustomMetadataCacheItemFromTree(value.Label,
                                    HFMHelper.GenerateTree(hfmConnection.MetaData.Periods.ToList<object>(),
                                        "pack://application:,,,/GalveRia.HFM;component/Images/HfmPeriod.png",
                                        HFMItemType.HFM11121MetaDataItem),
                                    hfmConnection.MetaData.Periods).Path;
                        }
                    }
                }

                // Works like the period step, but with the PeriodYear mapping, the year key and
                // the year member list.
                if (string.IsNullOrEmpty(returnValue.Configuration[HFMConstants.Instance.YearPath]))
                {
                    var mappedValue = MappingService.GetMappedValue(global::Data.MappingIdentifierType.PeriodYear,
                        hfmConnection.UniqueId, hfmYearFormat, false);

                    if (!string.IsNullOrEmpty(mappedValue))
                    {
                        var value = hfmConnection.MetaData?.Years.FindByLabel(mappedValue);

                        if (value != null)
                        {
                            returnValue.Configuration[HFMConstants.Instance.YearPath] =
                                HFMHelper.TryGetCustomMetadataCacheItemFromTree(value.Label,
                                    HFMHelper.GenerateTree(hfmConnection.MetaData.Years.ToList<object>(),
                                        "pack://application:,,,/GalveRia.HFM;component/Images/HfmYear.png",
                                        HFMItemType.HFM11121MetaDataItem),
                                    hfmConnection.MetaData.Years).Path;
                        }
                    }
                }

                if (string.IsNullOrEmpty(returnValue.Configuration[HFMConstants.Instance.ValuePath]))
                {
                    // A context with no unit, or an unknown one, looks up the mapping with an
                    // empty key.
                    var taxonomyUnit = document.Units.Where(un => un.Id == returnValue.TaggingContext.UnitId).FirstOrDefault();

                    var taggingUnit = string.Empty;
                    if (taxonomyUnit != null)
                    {
                        // The unit's numerator value is the key for the UnitValue mapping.
                        taggingUnit = taxonomyUnit.Numerator.Value;
                    }

                    var mappedValue = MappingService.GetMappedValue(global::Data.MappingIdentifierType.UnitValue,
                        hfmConnection.UniqueId, taggingUnit, false);

                    if (!string.IsNullOrEmpty(mappedValue))
                    {
                        // As with period and year, the mapped label only counts if the
                        // connection's value metadata contains it.
                        var value = hfmConnection.MetaData?.Values.FindByLabel(mappedValue);

                        if (value != null)
                        {
                            returnValue.Configuration[HFMConstants.Instance.ValuePath] =
                                HFMHelper.TryGetCustomMetadataCacheItemFromTree(value.Label,
                                    HFMHelper.GenerateTree(hfmConnection.MetaData.Values.ToList<object>(),
                                        "pack://application:,,,/GalveRia.HFM;component/Images/HfmValue.png",
                                        HFMItemType.HFM11121MetaDataItem),
                                    hfmConnection.MetaData.Values).Path;
                        }
                    }
                }
            }

            // Callers read and validate this clone; the object that was passed in is left as it
            // was.
            return returnValue;
        }

        #endregion

        #region PRIVATE

        /// <summary>
        /// Refreshes anchors one connection group at a time. A group whose connection is missing or
        /// not open fails as a whole. Otherwise the group is split into chunks that run as parallel
        /// tasks, and every anchor is mapped, validated, read and converted, with changed values
        /// turned into action items. After all groups, a summary message is added, messages are
        /// sent in time order and the collected actions are returned.
        /// </summary>
        private IEnumerable<global::Data.RefreshLinksActionItem> RefreshLinksValues(global::Data.IRatDocument document,
            global::Data.RefreshLinksStatusItem statusItem,
            List<string> anchorIdsToPerformRefreshLinksOn)
        {
            // Both bags are written by several chunk tasks at once, so they are concurrent
            // collections.
            var messages = new ConcurrentBag<global::Data.MessageItem>();
            var returnValue = new ConcurrentBag<global::Data.RefreshLinksActionItem>();

            // Filled below either with every anchor of this adaptor type or with the requested
            // anchors only.
            var anchorsToProcess = new List<global::Data.ITagAnchor>();

            if (anchorIdsToPerformRefreshLinksOn == null)
            {
                // A null id list means every anchor of this adaptor. An empty list is passed
                // through as is.
                anchorsToProcess = document.TagAnchors.GetAnchorsByAdaptorType(GetType().FullName).ToList();
            }
            else
            {
                // Anchors are selected by this adaptor's full type name together with the given
                // ids.
                anchorsToProcess.AddRange(document.TagAnchors.GetAnchorsByAdaptorType(GetType().FullName, anchorIdsToPerformRefreshLinksOn));
            }

            // The total across all connection groups, used for the progress text and the progress
            // interval.
            var totalItems = anchorsToProcess.Count();
            // Shared by every chunk task of every group; it only ever grows and appears in the
            // status message.
            var itemCounter = 0;
            // Anchors are grouped by their stored ConnectionId, so each connection is opened and
            // chunked on its own. Every anchor's data must contain the ConnectionId key, or the
            // indexer throws.
            var groups = anchorsToProcess.GroupBy(item => item.Data.Configuration["ConnectionId"]).ToList();
            // With 100 or more items, progress is stepped by one point every
            // progressValueUpdateInterval items. With fewer items, each item adds
            // progressValueUpdateInterval points.
            var isLiniarProgressUpdate = totalItems >= 100;
            // For example, 40 items give an interval of 2 points per item, and 250 items give one
            // point every 2 items.
            var progressValueUpdateInterval = GetProgressValueUpdateInterval(totalItems);

            // Groups are processed one after another; only the anchors inside one group run in
            // parallel.
            foreach (var connGroup in groups)
            {
                // The connection is matched by id only, with no type check. A group whose id
                // matches no connection goes to the last branch, where every anchor fails.
                var currentConnection = document.Connections.Items.FirstOrDefault(conn => conn.UniqueId == connGroup.Key);
                var connectionGroupList = connGroup.ToList();

                if (currentConnection != null)
                {
                    // A stored connection that is not already an HFMDataConnection is wrapped, so
                    // that its state and session methods are available.
                    var hfmConnection = currentConnection as HFMDataConnection ?? new HFMDataConnection(currentConnection);

                    // Only an already open application is used. This method never opens the
                    // group's main connection itself.
                    if (hfmConnection.ConnectionState == HFMConnectionState.ApplicationOpen)
                    {
                        var parallelTasksList = new List<Task>();
                        // The configured degree of parallelism is the starting chunk count, and it
                        // may be lowered just below when chunks would be too small.
                        int totalParallelChunksNumber = Common.CustomAppSettingsSectionBase<HfmAppSettings>.Current.RefreshLinksMaxDegreeOfParallelism;
                        // For example, with a parallelism of 4, a minimum of 10 and 25 anchors: 25
                        // / 4 = 6, which is not above 10, so the step becomes 10 and there are
                        // ceil(2.5) = 3 chunks covering [0,10), [10,20) and [20,25). With 100
                        // anchors, 100 / 4 = 25, which is above 10, so there are 4 chunks of 25.
                        var chunkStep = connectionGroupList.Count / totalParallelChunksNumber;

                        if (chunkStep <= Common.CustomAppSettingsSectionBase<HfmAppSettings>.Current.RefreshLinksMinimumItemsPerParallel)
                        {
                            chunkStep = Common.CustomAppSettingsSectionBase<HfmAppSettings>.Current.RefreshLinksMinimumItemsPerParallel;
                            totalParallelChunksNumber = (int)Math.Ceiling((double)connectionGroupList.Count / (double)chunkStep);
                        }

                        for (var chunkNumber = 0; chunkNumber < totalParallelChunksNumber; chunkNumber++)
                        {
                            // The loop variable is copied so that each task sees its own chunk
                            // index rather than the value the loop ends on.
                            var localChunkIndex = chunkNumber;

                            // Each chunk runs as one task. Task.WaitAll below blocks until every
                            // chunk of this group has finished, so the next connection group
                            // starts only afterwards.
                            parallelTasksList.Add(Task.Factory.StartNew(() =>
                            {
                                var firstChunk = localChunkIndex == 0;
                                // The last chunk is identified by the final chunk count, which may
                                // have been lowered by the minimum-items rule.
                                var lastChunk = localChunkIndex == totalParallelChunksNumber - 1;

                                // Start index of the chunk; for example, with a step of 10, chunk
                                // 2 starts at index 20.
                                var currentChunkStep = chunkStep * localChunkIndex;
                                // The last chunk runs to Count, so the remainder of the integer
                                // division is never dropped.
                                var currentChunkEnd = lastChunk ? connectionGroupList.Count : chunkStep * (localChunkIndex + 1);

                                HFMDataConnection localHfmConnection;

                                // The first chunk reuses the already open connection. Every other
                                // chunk clones it and opens its own session, so requests on
                                // different threads never share one session.
                                if (firstChunk)
                                {
                                    localHfmConnection = hfmConnection;
                                }
                                else
                                {
                                    // The clone opens the server connection first and then the
                                    // application; both must succeed for the check below to pass.
                                    localHfmConnection = hfmConnection.Clone() as HFMDataConnection;
                                    localHfmConnection.OpenConnectionToServer();
                                    localHfmConnection.OpenApplication(false);
                                }

                                // A cloned session that failed to open sends this chunk into the
                                // error branch below, while the other chunks carry on.
                                if (localHfmConnection.ConnectionState == HFMConnectionState.ApplicationOpen)
                                {
                                    for (var idx = currentChunkStep; idx < currentChunkEnd; idx++)
                                    {
                                        // Each index falls in exactly one chunk, so no anchor is
                                        // read twice within a group.
                                        var anchor = connectionGroupList[idx];

                                        // The counter is shared across chunk tasks, so it is
                                        // incremented atomically. The status message may show
                                        // counts slightly out of order between threads.
                                        Interlocked.Increment(ref itemCounter);
                                        // The status text shows the running count against the
                                        // overall total, both formatted with the current UI
                                        // culture.
                                        statusItem.StatusMessage = string.Format(
                                            HFM.Properties.Resources.RefreshLinksValuesProgressMessage,
                                            itemCounter.ToString("N0", CultureInfo.CurrentUICulture),
                                            totalItems.ToString("N0", CultureInfo.CurrentUICulture));

                                        try
                                        {
                                            // Each anchor is checked and read through the mapped
                                            // copy. Its stored configuration is not changed; only
                                            // status, last read value and the action list are
                                            // updated.
                                            var hfmGenericDataObject = GetMappedValueDataObjects(anchor.Data, document, localHfmConnection);

                                            // Check if the anchor data are valid in hfm
                                            if (localHfmConnection.DataObjectIsValid(hfmGenericDataObject))
                                            {
                                                // Get value from HFM
                                                var valueFromHfm = (localHfmConnection.GetCellData(hfmGenericDataObject) as global::Data.ValueItem).FormattedValue;
                                                // The raw reading is recorded first, so it is kept
                                                // even if conversion below yields nothing. A
                                                // successful conversion overwrites it with the
                                                // validated value.
                                                anchor.Data.AdaptorLastReadValue = valueFromHfm;

                                                // Convert value from HFM to xbrl value
                                                var tagName = anchor.Tags.DefaultIfEmpty(null).First();
                                                // Element name and taxonomy id stay empty for an
                                                // anchor with no tag, and conversion then runs with
                                                // empty values.
                                                var elementName = string.Empty;
                                                var taxonomyId = string.Empty;

                                                if (tagName != null)
                                                {
                                                    // The first tag of the anchor decides the element
                                                    // and the taxonomy used for conversion.
                                                    var tag = document.XbrlTags.Find(tagName);
                                                    elementName = tag.ElementName;
                                                    taxonomyId = tag.TaxonomyId;
                                                }

                                                // Conversion uses the document's format culture and
                                                // the DPM flag, so the same reading can become a
                                                // different stored value in different documents.
                                                var readValueDataObject = GetReadValueDataObject(document.FormatCulture, anchor.Data.Type, valueFromHfm, anchor.Data, elementName,
                                                    taxonomyId, document.IsDPMDocument);

                                                if (readValueDataObject != null)
                                                {
                                                    anchor.Data.AdaptorLastReadValue = readValueDataObject.Value;
                                                    // Only a reading that converted successfully marks
                                                    // the anchor as Pass.
                                                    anchor.Data.AdaptorStatus = DataAdaptorStatus.Pass;

                                                    // If values are different add to action items
                                                    if (readValueDataObject.Value != anchor.Data.Value)
                                                    {
                                                        // An action item is added only when the converted
                                                        // value differs from the stored one, so the caller
                                                        // receives changes only. From and To are formatted
                                                        // with the document culture for display, and both
                                                        // data objects are attached.
                                                        returnValue.Add(new global::Data.RefreshLinksActionItem()
                                                        {
                                                            Action = global::Data.RefreshLinksAction.UpdateValue,
                                                            Anchor = anchor,
                                                            ContainerName = _tagAnchorNamingService.GetTagAnchorShortName(anchor, document),
                                                            FullSegmentName = GetFullSegmentName(document.Id, anchor),
                                                            AnchorRef = anchor.Id,
                                                            FromValue = DataService.GetFormatCultureBasedValue(document.FormatCulture, anchor.Data.Type, anchor.Data.Value),
                                                            FromDataObj = anchor.Data,
                                                            ToValue = DataService.GetFormatCultureBasedValue(document.FormatCulture, anchor.Data.Type, readValueDataObject.Value),
                                                            ToDataObj = readValueDataObject
                                                        });
                                                    }
                                                }
                                                else
                                                {
                                                    // A null result means the reading failed validation
                                                    // for this element's data type.
                                                    var errorMessage = string.Format(Resources.HFMDataAdaptorValueNullMessage, localHfmConnection.Name);
                                                    messages.Add(GetMessageItem(document, anchor, errorMessage));
                                                    // Each anchor error is added to the status item's
                                                    // count, and the summary message uses that count.
                                                    statusItem.RegisterError();
                                                }
                                            }
                                            else
                                            {
                                                // The mapped members failed the connection's
                                                // validity check, so no read is tried and the anchor
                                                // is marked Fail.
                                                var errorMessage = string.Format(Resources.HFMDataAdaptorInvalidSelectedMembersMessage, localHfmConnection.Name);
                                                messages.Add(GetMessageItem(document, anchor, errorMessage));
                                                statusItem.RegisterError();
                                                anchor.Data.AdaptorStatus = DataAdaptorStatus.Fail;
                                            }

                                            // idx is the index inside the connection group, not a
                                            // global count. With 250 items and an interval of 2,
                                            // progress is reported at idx 0, 2, 4 and so on.
                                            if (isLiniarProgressUpdate)
                                            {
                                                if (idx % progressValueUpdateInterval == 0)
                                                {
                                                    statusItem.ReportProgress();
                                                }
                                            }
                                            else
                                            {
                                                // With fewer than 100 items, each anchor adds the
                                                // whole interval; for example, 40 items add 2 points
                                                // each.
                                                statusItem.ReportProgress(progressValueUpdateInterval);
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            // Any exception from mapping, validation, reading or
                                            // conversion lands here, so the message names only the
                                            // connection. The anchor is counted as an error and
                                            // marked Fail.
                                            var errorMessage = string.Format(Resources.HFMDataAdaptorErrorOnFetchingValueMessage, localHfmConnection.Name);
                                            messages.Add(GetMessageItem(document, anchor, errorMessage));
                                            statusItem.RegisterError();
                                            anchor.Data.AdaptorStatus = DataAdaptorStatus.Fail;

                                            // One failing anchor is logged and marked Fatal, and
                                            // the chunk moves on to the next anchor.
                                            Logger.ErrorFormat("HFM Data Adaptor - Refresh Links Values -Exception at AnchorID={0}, Type={1}", anchor.Id, anchor.Data.Type);
                                            // The second entry holds the full exception text, its
                                            // message and its stack trace.
                                            Logger.ErrorFormat("Exception : {0}\nMessage : {1}\nStackTrace : {2}", ex, ex.Message, ex.StackTrace);
                                        }
                                    }
                                }
                                else
                                {
                                    // The cloned session for this chunk did not open, so a message
                                    // is added at document level rather than per anchor.
                                    var errorMessage = string.Format(Resources.HFMDataAdaptorConnectionNotOpenMessage, localHfmConnection.Name);
                                    messages.Add(GetMessageItem(document, errorMessage));

                                    connectionGroupList.ForEach(item =>
                                    {
                                        item.Data.AdaptorStatus = DataAdaptorStatus.Fail;
                                    });

                                    // The size of this chunk; for example, indexes 10 to 20 give
                                    // 10.
                                    var anchorsProcessed = currentChunkEnd - currentChunkStep;
                                    statusItem.ErrorsFound += anchorsProcessed;
                                    statusItem.Status = global::Data.RefreshLinksStatus.Failed;
                                    // Progress moves by the chunk's share: 10 anchors out of 40
                                    // add 10 * 2 = 20 points, and 50 anchors out of 250 add 50 / 2
                                    // = 25.
                                    statusItem.PercentageComplete += isLiniarProgressUpdate ? anchorsProcessed / progressValueUpdateInterval : anchorsProcessed * progressValueUpdateInterval;
                                }

                                // Free resources
                                if (!firstChunk)
                                {
                                    // Only cloned sessions are closed, application first and then
                                    // the connection. The group's shared connection, used by the
                                    // first chunk, stays open.
                                    localHfmConnection.CloseApplication();
                                    localHfmConnection.CloseConnection();
                                }
                            }));
                        }

                        // Wait for all tasks
                        Task.WaitAll(parallelTasksList.ToArray());
                    }
                    else
                    {
                        // The group's connection exists but its application is not open, so no
                        // chunk is started for it.
                        var errorMessage = string.Format(Resources.HFMDataAdaptorConnectionNotOpenMessage, hfmConnection.Name);
                        messages.Add(GetMessageItem(document, errorMessage));

                        connectionGroupList.ForEach(item =>
                        {
                            item.Data.AdaptorStatus = DataAdaptorStatus.Fail;
                        });

                        statusItem.ErrorsFound += connectionGroupList.Count;
                        statusItem.Status = global::Data.RefreshLinksStatus.Failed;
                        // For example, a group of 50 out of 250 items adds 50 / 2 = 25 points, so
                        // overall progress keeps moving even for a failed group.
                        statusItem.PercentageComplete += isLiniarProgressUpdate ? connectionGroupList.Count / progressValueUpdateInterval : connectionGroupList.Count * progressValueUpdateInterval;
                    }
                }
                else
                {
                    // Each anchor of a group without a connection gets its own message, so each
                    // failure can be traced to its anchor.
                    foreach (var item in connectionGroupList)
                    {
                        item.Data.AdaptorStatus = DataAdaptorStatus.Fail;
                        messages.Add(GetMessageItem(document, item, Resources.HFMDataAdaptorConnectionNullMessage));
                    }

                    statusItem.ErrorsFound += connectionGroupList.Count;
                    statusItem.Status = global::Data.RefreshLinksStatus.Failed;
                    statusItem.PercentageComplete += isLiniarProgressUpdate ? connectionGroupList.Count / progressValueUpdateInterval : connectionGroupList.Count * progressValueUpdateInterval;
                }
            }

            // With nothing to refresh, the run reports complete and successful.
            if (groups.Count == 0)
            {
                // Only the case where no group exists sets Done here; in every other case the
                // final status stays whatever the group processing left.
                statusItem.PercentageComplete = 100;
                statusItem.Status = global::Data.RefreshLinksStatus.Done;
            }

            if (anchorsToProcess.Count > 0)
            {
                // Counts in the summary are formatted with the document's format culture, unlike
                // the progress text, which uses the UI culture.
                var cultureInfo = new CultureInfo(document.FormatCulture);
                // The summary is chosen from the final status, which any Fatal group or anchor
                // error has already set.
                if (statusItem.Status == global::Data.RefreshLinksStatus.Done || statusItem.Status == global::Data.RefreshLinksStatus.AbortedOrDoneSomeErrors)
                {
                    // The success summary reports how many anchors were processed.
                    messages.Add(new global::Data.MessageItem()
                    {
                        Category = global::Data.MessageCategoryType.DataAdaptorRefreshSummary,
                        Date = DateTime.Now,
                        Status = global::Data.MessageItemStatusEnum.Done,
                        Message = string.Format(Resources.HFMRefreshLinksValuesSuccessMessage, anchorsToProcess.Count.ToString(cultureInfo.NumberFormat))
                    });
                }
                else
                {
                    // The failure summary reports both the number of anchors processed and the
                    // number of errors found.
                    messages.Add(new global::Data.MessageItem()
                    {
                        Category = global::Data.MessageCategoryType.DataAdaptorRefreshSummary,
                        Date = DateTime.Now,
                        Status = global::Data.MessageItemStatusEnum.Error,
                        Message = string.Format(Resources.HFMRefreshLinksValuesNotSuccessMessage, anchorsToProcess.Count.ToString(cultureInfo.NumberFormat), statusItem.ErrorsFound.ToString(cultureInfo.NumberFormat))
                    });
                }
            }

            // ConcurrentBag has no order, so messages are sorted by time before they are sent.
            SendMessages(messages.OrderBy(message => message.Date));

            // The bag is copied into a list so callers get a fixed result.
            return returnValue.ToList();
        }

        /// <summary>
        /// For example, 0 items gives 100, 40 items gives 100 / 40 = 2 points per item, and 250
        /// items gives 250 / 100 = 2 items per point. Integer division means small counts may not
        /// add up to exactly 100.
        /// </summary>
        private static int GetProgressValueUpdateInterval(int totalItems)
        {
            if (totalItems == 0)
            {
                return 100;
            }
            else if (totalItems < 100)
            {
                // For example, 30 items give 3 points each, 90 in all.
                return 100 / totalItems;
            }
            else
            {
                // From 100 to 199 items the interval is 1, so idx % 1 is always 0 and every item
                // reports one step; 150 items make 150 steps.
                return totalItems / 100;
            }
        }

        /// <summary>
        /// Turns a raw cell reading into a new data object that copies fromDataObj except for its
        /// value fields, or returns null when the reading fails validation for the tag's data type
        /// and taxonomy.
        /// </summary>
        private global::Data.IGenericDataObject GetReadValueDataObject(string culture, string typeName, string value, global::Data.IGenericDataObject fromDataObj, string elementName, string taxonomyId,
                bool isDPMDocument)
        {
            global::Data.IGenericDataObject toDataObj = null;

            // Outside DPM documents an empty reading counts as "0"; inside them it stays empty.
            if (!isDPMDocument && string.IsNullOrEmpty(value))
                value = "0";

            // The data type is resolved against the given taxonomy, which is empty for an anchor
            // without tags.
            var dataType = ValidationService.GetTagDataType(fromDataObj.Type, taxonomyId);

            // rawValue starts as the reading itself and is replaced only for Boolean and Numeric
            // types.
            var rawValue = value;
            // Boolean and monetary values may need to be turned into their QName technical value
            // before validation.
            if (dataType == global::Data.Enums.DataType.Boolean ||
                    dataType == global::Data.Enums.DataType.Numeric
                )
                rawValue = ValidationService.GetQnameTechnicalValueIfPresent(typeName, elementName, taxonomyId, isDPMDocument, value);

            // The value checked here is the same rawValue that is later stored, so only a
            // validated value is ever written.
            var tagValueInformation = ValidationService.ValidateValue(string.Empty, rawValue, fromDataObj.Type, elementName, taxonomyId, isDPMDocument);

            // An invalid value returns null, which the caller reports as a value message.
            if (tagValueInformation.IsValid)
            {
                // The new object copies all of the source data first, so only the value and the
                // two formatted values below differ from it.
                toDataObj = GetDataObject(null, string.Empty);
                // Copying comes before the value fields are set, so the steps below overwrite the
                // copied value instead of being replaced by it.
                toDataObj.CopyDataFrom(fromDataObj);

                // The stored value is the validated rawValue, formatted by the data service for
                // the tag's type.
                toDataObj.Value = DataService.GetFormatCultureBasedValue(string.Empty, fromDataObj.Type, rawValue);
                // The display form is computed from the new object, after its Value has been set.
                toDataObj.FormattedDisplayValue = ValidationService.GetFormattedValue(toDataObj, taxonomyId, isDPMDocument, null);
                // The XBRL form passes true and the element name, unlike the display form, so the
                // two can differ for the same value.
                toDataObj.FormattedXbrlValue = ValidationService.GetFormattedValue(toDataObj, taxonomyId, true, elementName, isDPMDocument, null);
            }

            return toDataObj;
        }

        #endregion

        #endregion
    }
}

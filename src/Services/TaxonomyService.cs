using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.Remoting.Messaging;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;
using Common.Events;
using Common.Extensions;
using Common.Helpers;
using Data;
using Data.Enums;
using Data.Interfaces;
using EnsureThat;
using Kent.Boogaart.HelperTrinity.Extensions;
using Unity;
using static MoreLinq.Extensions.TakeUntilExtension;
using Prism.Logging;
using Services.Contracts;
using Services.Contracts.Data;
using Services.Contracts.Events;
using Services.Contracts.Taxonomy;
using Services.Contracts.Validation;
using Services.Serialization.Contracts;
using Services.Serialization.Contracts.TaxonomyLoading;
using Validation.Contracts.DpmValidation;
using SuccincT.Options;
using TaxonomyData;
using TaxonomyData.Enums;
using static Common.Extensions.EnumerableExtensions;

namespace Services
{
    internal sealed class TaxonomyService : ITaxonomyService
    {
        #region Fields

        /// <summary>
        /// Lock object for the LoadTaxonomies method.
        /// </summary>
        private static readonly object LoadTaxonomiesLock = new object();

        /// <summary>
        /// The _logger.
        /// </summary>
        private readonly ILoggerFacade _logger;

        /// <summary>
        /// The _container.
        /// </summary>
        private readonly IUnityContainer _container;

        /// <summary>
        /// The DPM validation rules filter.
        /// </summary>
        private readonly IDpmValidationRulesFilter _dpmValidationRulesFilter;

        /// <summary>
        /// The _configuration folder locator.
        /// </summary>
        private readonly IConfigurationFolderLocator _configurationFolderLocator;

        /// <summary>
        /// The _xml service.
        /// </summary>
        private readonly Interfaces.IXmlSerializationService _xmlService;

        /// <summary>
        /// The taxonomy metadata reader.
        /// </summary>
        private readonly ITaxonomyMetadataReader _taxonomyMetadataReader;

        /// <summary>
        /// Service for loading extension taxonomies.
        /// </summary>
        private readonly IExtensionTaxonomyLoadingService _extensionTaxonomyLoadingService;

        /// <summary>
        /// Service for synchronizing extension taxonomies.
        /// </summary>
        private readonly IExtensionTaxonomySynchronizationService _extensionTaxonomySynchronizationService;

        /// <summary>
        /// The loaded taxonomies, keyed by taxonomy identifier.
        /// </summary>
        private readonly Dictionary<ITaxonomyIdentifier, ApplicationTaxonomy> _loadedTaxonomies;

        /// <summary>
        /// Gets the VariableRowBlockedColumnDetector instance.
        /// </summary>
        private IVariableRowBlockedColumnDetector _variableRowBlockedColumnDetector;

        /// <summary>
        /// Taxonomy Base Types.
        /// </summary>
        private IEnumerable<XbrlCustomType> _baseTypes;

        /// <summary>
        /// The consolidated base types (i.e. the base types containing all the restrictions required for real use).
        /// </summary>
        private List<XbrlCustomType> _consolidatedBaseTypes;

        /// <summary>
        /// A collection of countries that appear within CRS filing, with their full name and code.
        /// </summary>
        private IList<Country> _countries;

        /// <summary>
        /// The _taxonomy configuration.
        /// </summary>
        private TaxonomySelectorItem _taxonomyConfiguration;

        /// <summary>
        /// The _dpm taxonomy configuration.
        /// </summary>
        private TaxonomySelectorItem _dpmTaxonomyConfiguration;

        /// <summary>
        /// The _non dpm taxonomy configuration.
        /// </summary>
        private TaxonomySelectorItem _nonDpmTaxonomyConfiguration;

        // These are helper flags used to indicate loading is complete in FIFO thread locking.
        /// <summary>
        /// The _taxonomy config is loaded.
        /// </summary>
        private bool _taxonomyConfigIsLoaded;

        /// <summary>
        /// The _countries is loaded.
        /// </summary>
        private bool _countriesIsLoaded;

        /// <summary>
        /// The end loading taxonomy.
        /// </summary>
        public event EventHandler<EventArgs> EndLoadingTaxonomy;

        /// <summary>
        /// UI update.
        /// </summary>
        public event EventHandler<EventArgs> ForceUiPump;
        #endregion

        #region Constructors

        ///<summary>
        /// Initializes a new instance of the <see cref="TaxonomyService"/> class.
        ///</summary>
        ///<param name="logger">
        /// The logger.
        ///</param>
        ///<param name="container">
        /// The container.
        ///</param>
        /// <param name="dpmValidationRulesFilter">
        /// Dpm validation rules filter used to filter out `Severity Level` (<see cref="IDpmValidationRulesFilter"/>).
        /// </param>
        /// <param name="configurationFolderLocator">
        /// The configuration folder locator.
        /// </param>
        /// <param name="xmlService">
        /// The xml service.
        /// </param>
        /// <param name="taxonomyMetadataReader">
        /// Reads taxonomy package metadata.
        /// </param>
        /// <param name="extensionTaxonomyLoadingService">
        /// Service used to load extension taxonomy.
        /// </param>
        /// <param name="extensionTaxonomySynchronizationService">
        /// Service used to synchronize extension taxonomy labels.
        /// </param>
        public TaxonomyService(ILoggerFacade logger, IUnityContainer container, IDpmValidationRulesFilter dpmValidationRulesFilter, IConfigurationFolderLocator configurationFolderLocator, Interfaces.IXmlSerializationService xmlService,
            ITaxonomyMetadataReader taxonomyMetadataReader,
            IExtensionTaxonomyLoadingService extensionTaxonomyLoadingService,
            IExtensionTaxonomySynchronizationService extensionTaxonomySynchronizationService)
        {
            Ensure.That(logger, "logger").IsNotNull();
            Ensure.That(container, "container").IsNotNull();
            Ensure.That(dpmValidationRulesFilter, nameof(dpmValidationRulesFilter)).IsNotNull();
            Ensure.That(configurationFolderLocator, "configurationFolderLocator").IsNotNull();
            Ensure.That(xmlService, "xmlService").IsNotNull();
            Ensure.That(taxonomyMetadataReader, nameof(taxonomyMetadataReader)).IsNotNull();
            Ensure.That(extensionTaxonomyLoadingService, nameof(extensionTaxonomyLoadingService)).IsNotNull();
            Ensure.That(extensionTaxonomySynchronizationService, nameof(extensionTaxonomySynchronizationService)).IsNotNull();
            _logger = logger;
            _container = container;
            _dpmValidationRulesFilter = dpmValidationRulesFilter;
            _configurationFolderLocator = configurationFolderLocator;
            _xmlService = xmlService;
            _taxonomyMetadataReader = taxonomyMetadataReader;
            _extensionTaxonomyLoadingService = extensionTaxonomyLoadingService;
            _extensionTaxonomySynchronizationService = extensionTaxonomySynchronizationService;
            

            // Taxonomies are loaded once then cached (mainly to cut down on the time spent loading with XmlDocument
            // and XPath expression selects throughout the service code below - also saving memory on
            // strings used for node paths etc.)
            _loadedTaxonomies = new Dictionary<ITaxonomyIdentifier, ApplicationTaxonomy>();

            // by declaring empty list here, ensure that we can call GetTypeDefinition without getting any exceptions even if
            // BeginLoadTypes has not been complete yet.
            _baseTypes = new List<XbrlCustomType>();
            _consolidatedBaseTypes = new List<XbrlCustomType>();
            _countries = new List<Country>();

            // These loaders run on thread-pool threads through the delegate BeginInvoke, which is
            // only supported on .NET Framework. Their End callbacks set the fields and the loaded
            // flags. The getters above spin on those flags and do not lock.
            new TypeLoader(BeginLoadTypes).BeginInvoke(EndLoadTypes, null);
            new TaxonomyLoader(BeginLoadTaxonomyConfiguration).BeginInvoke(EndLoadTaxonomyConfiguration, null);
            new CountryLoader(BeginLoadCountriesList).BeginInvoke(EndLoadCountriesList, null);

            _logger.Debug("Exiting TaxonomyService() .ctor");
        }

        private IVariableRowBlockedColumnDetector VariableRowBlockedColumnDetector
            => _variableRowBlockedColumnDetector ?? (_variableRowBlockedColumnDetector = _container.Resolve<IVariableRowBlockedColumnDetector>());
        #endregion
        /// <summary>
        /// Initialises this instance of the taxonomy service.
        /// </summary>
        public void Initialise()
        {
        }

        /// <summary>
        /// Loads a list of taxonomies.
        ///  criteria.
        /// </summary>
        /// <param name="taxonomyIds">
        /// The id of the taxonomy to be loaded.
        /// </param>
        /// <param name="clearExistingTaxonomies">
        /// Determines whether to clear currently loaded taxonomies.
        /// </param>
        /// <returns>
        /// The list of taxonomies
        /// </returns>
        public List<ApplicationTaxonomy> LoadTaxonomies(List<ITaxonomyIdentifier> taxonomyIds, bool clearExistingTaxonomies)
        {
            return LoadTaxonomies(taxonomyIds, clearExistingTaxonomies, string.Empty);
        }

        /// <summary>
        /// Loads a list of taxonomies using the authority id as well.
        ///  criteria.
        /// </summary>
        /// <param name="taxonomyIds">
        /// The id of the taxonomy to be loaded.
        /// </param>
        /// <param name="clearExistingTaxonomies">
        /// Determines whether to clear currently loaded taxonomies.
        /// </param>
        /// <param name="authorityId">
        /// Authority id of the taxonomy. This helps to load the taxonomy
        /// based on the filter criteria and avoids retrieving the wrong taxonomy based on
        /// the unique id of taxonomy alone.
        /// </param>
        /// <returns>
        /// The list of taxonomies
        /// </returns>
        public List<ApplicationTaxonomy> LoadTaxonomies(List<ITaxonomyIdentifier> taxonomyIds, bool clearExistingTaxonomies, string authorityId)
        {
            // The static lock serialises every cache change across instances. GetTaxonomy takes
            // the same lock and calls TryLoadTaxonomy. The reads in IsTaxonomyLoaded,
            // GetTypeDefinition and similar methods do not lock and can race a load.
            lock (LoadTaxonomiesLock)
            {
                try
                {
                    if (clearExistingTaxonomies)
                    {
                        // Clear taxonomies loaded that are not also in the list being passed in.
                        foreach (var taxonomyId in (from loadedTaxonomy in _loadedTaxonomies where !taxonomyIds.Contains(loadedTaxonomy.Key) select loadedTaxonomy.Key).ToList())
                        {
                            _loadedTaxonomies.Remove(taxonomyId);
                        }
                        // Collect the garbage for the removed taxonomies
                        GC.GetTotalMemory(true);
                        foreach (var t in taxonomyIds)
                        {
                            // Without an authority, the cache hit is checked on the exact key,
                            // meaning id plus language. With an authority, TryLoadTaxonomy matches
                            // on id, language and authority together.
                            if (string.IsNullOrEmpty(authorityId))
                            {
                                if (!_loadedTaxonomies.ContainsKey(t))
                                {
                                    EnsureTaxonomyIsLoaded(t);
                                }
                            }
                            else
                            {
                                TryLoadTaxonomy(t, authorityId);
                            }
                        }
                    }
                    else
                    {
                        foreach (var taxonomyId in taxonomyIds)
                        {
                            EnsureTaxonomyIsLoaded(taxonomyId);
                        }
                    }

                    // The result holds every cached taxonomy, not just the ones requested. null
                    // means a load failed, and the failure is only logged.
                    return _loadedTaxonomies.Values.ToList();
                }
                catch (Exception ex)
                {
                    _logger.Error($"Error on loading a taxonomy: {ex}");
                    // Rethrow is lost during multi-threading, hence need to return something.
                    return null;
                }
            }
        }

        /// <summary>
        /// Determines whether or not the specified taxonomy is loaded.
        /// </summary>
        /// <param name="taxonomyIdentifier">
        /// The taxonomy identifier.
        /// </param>
        /// <param name="authorityId">
        /// The authority Id.
        /// </param>
        /// <returns>
        /// True if the taxonomy is loaded.
        /// </returns>
        public bool IsTaxonomyLoaded(ITaxonomyIdentifier taxonomyIdentifier, string authorityId)
        {
            // A match needs the same unique id and language on the key. When an authority is
            // given, the taxonomy's AuthorityId must match it as well. A blank authority matches
            // any authority.
            return _loadedTaxonomies.Any(p =>
            {
                if (string.IsNullOrWhiteSpace(authorityId) || p.Value.AuthorityId == authorityId)
                {
                    if (p.Value.UniqueId == taxonomyIdentifier.UniqueId)
                    {
                        return p.Key.LanguageCode == taxonomyIdentifier.LanguageCode;
                    }
                }
                return false;
            });
        }

        /// <summary>
        /// The get taxonomy.
        /// </summary>
        /// <param name="taxonomyId">
        /// The taxonomy id.
        /// </param>
        /// <returns>
        /// The <see cref="ApplicationTaxonomy"/> with given id.
        /// </returns>
        public ApplicationTaxonomy GetTaxonomy(string taxonomyId)
        {
            return GetTaxonomy(taxonomyId, string.Empty, false);
        }

        /// <summary>
        /// Obtains taxonomy for the given taxonomy Id and loading if not already loaded.
        /// </summary>
        /// <param name="taxonomyId">
        /// The taxonomy Id.
        /// </param>
        /// <param name="raiseEventOnLoad">
        /// Determines whether to raise the load taxonomy event (to bubble up the event through the view models).
        /// </param>
        /// <returns>
        /// The taxonomy.
        /// </returns>
        public ApplicationTaxonomy GetTaxonomy(ITaxonomyIdentifier taxonomyId, bool raiseEventOnLoad)
        {
            return GetTaxonomy(taxonomyId, string.Empty, raiseEventOnLoad);
        }

        /// <summary>
        /// Obtains taxonomy for the given taxonomy Id and loading if not already loaded.
        /// </summary>
        /// <param name="taxonomyId">
        /// The taxonomy Id.
        /// </param>
        /// <param name="authorityId">
        /// The authority Id. This helps to uniquely identify the taxonomy if there are multiple
        /// taxonomies from different authorities with the same unique id.
        /// </param>
        /// <param name="raiseEventOnLoad">
        /// Determines whether to raise the load taxonomy event (to bubble up the event through the view models).
        /// </param>
        /// <param name="clearDPMCache">Determines whether to clear the DPM cache or not</param>
        /// <returns>
        /// The taxonomy.
        /// </returns>
        public ApplicationTaxonomy GetTaxonomy(string taxonomyId, string authorityId, bool raiseEventOnLoad, bool clearDPMCache = true)
        {

            // Only already cached identifiers are searched, by unique id in whatever language is
            // first. When nothing is cached with that id, the private overload throws
            // ArgumentNullException, which is not caught there.
            var taxIdentifier = _loadedTaxonomies.Keys.FirstOrDefault(ti => ti.UniqueId == taxonomyId);
            return GetTaxonomy(taxIdentifier, authorityId, raiseEventOnLoad, clearDPMCache);
        }

        /// <summary>
        /// Gets Taxonomy for given taxonomy Identifier
        /// </summary>
        /// <param name="taxonomyId">Taxonomy identifier</param>
        /// <param name="authorityId">Authority id of the Taxonomy</param>
        /// <param name="raiseEventOnLoad">Whether to raise event on load or not</param>
        /// <param name="clearCache">Whether to clear the DPM cache or not</param>
        private ApplicationTaxonomy GetTaxonomy(ITaxonomyIdentifier taxonomyId, string authorityId, bool raiseEventOnLoad, bool clearCache = true)
        {
            if (taxonomyId == null)
            {
                throw new ArgumentNullException(@"taxonomyId");
            }

            // make sure only one thread is loading at any given time
            lock (LoadTaxonomiesLock)
            {
                try
                {
                    // A non-empty authority always goes through TryLoadTaxonomy, which still
                    // returns early when the matching taxonomy is already cached. Afterwards the
                    // indexer throws if nothing was stored under this exact key, for example when
                    // the configuration node was not found. The catch turns that into null.
                    if (!string.IsNullOrEmpty(authorityId) || !_loadedTaxonomies.TryGetValue(taxonomyId, out var taxonomyToReturn))
                    {
                        TryLoadTaxonomy(taxonomyId, authorityId, clearCache);
                        taxonomyToReturn = _loadedTaxonomies[taxonomyId];
                    }

                    if (raiseEventOnLoad)
                    {
                        EndLoadingTaxonomy.Raise(this, new EventArgs());
                    }

                    return taxonomyToReturn;
                }
                catch (Exception ex)
                {
                    _logger.Error($"An error occurred when taxonomy loading: {ex}");
                    return null;
                }
            }
        }

        /// <summary>
        /// Gets the list of countries that needs to be listed under DataTag:Place:Country
        /// </summary>
        /// <returns>The list of countries</returns>
        public IEnumerable<Country> GetCountries()
        {
            // This busy-waits until the background load sets the flag. If the country load throws,
            // the flag is never set and this loops forever. The list is cloned so callers cannot
            // change the cache.
            while (!_countriesIsLoaded)
            {
                // In case loading of countries is not completed, wait and retry again in sometime.
                Thread.Sleep(100);
            }
            return _countries.Clone();
        }
        /// <summary>
        /// The get raw taxonomy configuration, mainly used during app startup to provide Authorities into the ribbon menu
        /// </summary>
        /// <returns>
        /// The <see cref="TaxonomySelectorItem"/>.
        /// </returns>
        public TaxonomySelectorItem GetRawTaxonomyConfiguration()
        {
            // Busy-waits for the configuration load to finish. A failure in that load leaves the
            // flag false, and every caller blocks here.
            while (!_taxonomyConfigIsLoaded)
            {
                // In case loading of taxonomy configuration is not completed, wait and retry again in sometime.
                Thread.Sleep(100);
            }

            return _taxonomyConfiguration;
        }

        /// <summary>
        /// The get taxonomy configuration.
        /// </summary>
        /// <param name="dpmOnly">
        /// The dpm only.
        /// </param>
        /// <returns>
        /// The <see cref="TaxonomySelectorItem"/> which is the configuration for the list of taxonomies available in the tree.
        /// </returns>
        public TaxonomySelectorItem GetTaxonomyConfiguration(bool dpmOnly)
        {
            while (!_taxonomyConfigIsLoaded)
            {
                // In case loading of taxonomy configuration is not completed, wait and retry again in sometime.
                Thread.Sleep(100);
            }

            if (!dpmOnly)
            {
                return _nonDpmTaxonomyConfiguration;
            }

            return _dpmTaxonomyConfiguration;
        }

        /// <summary>
        /// The get type definition.
        /// </summary>
        /// <param name="typeName">
        /// The type name.
        /// </param>
        /// <returns>
        /// The <see cref="XbrlCustomType"/>.
        /// </returns>
        public XbrlCustomType GetTypeDefinition(string typeName)
        {
            XbrlCustomType returnValue = null;

            foreach (ApplicationTaxonomy taxonomy in _loadedTaxonomies.Values)
            {
                XbrlCustomType possValue = taxonomy.GetTypesByName(typeName).FirstOrDefault();
                if (possValue != null)
                {
                    returnValue = possValue;
                    break;
                }
            }

            if (returnValue == null)
            {
                XbrlCustomType possValue = _baseTypes.Where(type => type.TypeName == typeName).FirstOrDefault();
                if (possValue != null)
                {
                    returnValue = possValue;
                }
            }

            return returnValue;
        }

        /// <summary>
        /// The get base types.
        /// </summary>
        /// <returns>
        /// The <see cref="List{T}"/> of <see cref="XbrlCustomType"/> of base types.
        /// </returns>
        public List<XbrlCustomType> GetBaseTypes()
        {
            return _consolidatedBaseTypes;
        }


        /// <summary>
        /// The get types from taxonomy by xbrl type.
        /// </summary>
        /// <param name="typeName">
        /// example xbrli:monetaryItemType.
        /// </param>
        /// <returns>
        /// The <see cref="IReadOnlyCollection{XbrlCustomType}"/>.
        /// </returns>
        public IReadOnlyCollection<XbrlCustomType> GetTypesFromTaxonomyByXbrlType(string typeName)
        {
            foreach (ApplicationTaxonomy taxonomy in _loadedTaxonomies.Values)
            {
                var possValue = taxonomy.GetTypesByName(typeName);
                if (possValue.IsNotEmpty())
                {
                    return possValue.ToList();
                }
            }

            var basetypes = GetBaseTypes().Where(type => type.TypeName == typeName).ToList();

            if (basetypes.IsNotEmpty())
            {
                return basetypes;
            }

            return Common.Collections.CollectionEx.Empty<XbrlCustomType>();
        }

        /// <summary>
        /// The update taxonomy references in document.
        /// </summary>
        /// <param name="document">
        /// The document.
        /// </param>
        public void UpdateTaxonomyReferencesInDocument(IRatDocument document)
        {
            Ensure.That(document, "document").IsNotNull();

            // Only the first cached taxonomy is checked. When it supports extensions, the
            // references are left exactly as they are.
            if (_loadedTaxonomies.FirstOrDefault().Value?.IsTaxonomyExtensionSupported ?? false)
            {
                return;
            }

            var currentTaxonomyIds = GetCurrentTaxonomyIds(document);
            var requiredTaxonomyIds = GetRequiredTaxonomyIds(document);
            RemoveIrrelevantTaxonomies(document, currentTaxonomyIds, requiredTaxonomyIds);
            AddRequiredTaxonomies(document, currentTaxonomyIds, requiredTaxonomyIds);
            // Every referenced taxonomy must already be cached by unique id, because
            // AddRequiredTaxonomies uses Single over the cache keys and throws otherwise.
            EnsureAllTaxonomiesLoaded(document.TaxonomyReferences.GetAllTaxonomies());
        }

        /// <summary>
        /// The update taxonomy schema references in document.
        /// </summary>
        /// <param name="document">
        /// The document.
        /// </param>
        public void UpdateTaxonomySchemaReferencesInDocument(IRatDocument document)
        {
            Ensure.That(document, "document").IsNotNull();
            foreach (ITaxonomyIdentifier taxRef in document.TaxonomyReferences.GetAllTaxonomies())
            {
                taxRef.SchemaReference = GetTaxonomy(taxRef.UniqueId).SchemaReference;
            }
        }

        /// <summary>
        /// The find taxonomy configuration node.
        /// </summary>
        /// <param name="taxonomyId">
        /// The taxonomy id.
        /// </param>
        /// <returns>
        /// The <see cref="TaxonomySelectorItem"/>.
        /// </returns>
        public TaxonomySelectorItem FindTaxonomyConfigurationNode(ITaxonomyIdentifier taxonomyId)
        {
            // The language-specific match is tried first. The fallback accepts the node in any
            // language and sets its first presentation language.
            var taxTreeNode = FindTaxonomyConfigurationNode(taxonomyId.UniqueId, taxonomyId.LanguageCode, _taxonomyConfiguration, true);
            return taxTreeNode ?? FindTaxonomyConfigurationNode(taxonomyId.UniqueId);
        }

        /// <summary>
        /// The find taxonomy configuration node.
        /// </summary>
        /// <param name="taxonomyId">
        /// The taxonomy id.
        /// </param>
        /// <returns>
        /// The <see cref="TaxonomySelectorItem"/>.
        /// </returns>
        public TaxonomySelectorItem FindTaxonomyConfigurationNode(string taxonomyId)
        {
            return FindTaxonomyConfigurationNode(taxonomyId, string.Empty, _taxonomyConfiguration, false);
        }
        /// <summary>
        /// The UpdateTableRulesExclusionListIfNeeded method.
        /// </summary>
        /// <param name="document">
        /// The document.
        /// </param>
        /// <param name="taxonomyIdentifier">
        /// The taxonomyIdentifier.
        /// </param>
        public void UpdateTableRulesExclusionListIfNeeded(IRatDocument document, ITaxonomyIdentifier taxonomyIdentifier)
        {
            var loadedTaxonomy = GetTaxonomy(taxonomyIdentifier.UniqueId);
            // Each document is only raised to the taxonomy's parsing version once, so the event
            // fires only when the taxonomy is newer than the version recorded on the document.
            if (!document.IsDPMDocument || document.FixedFormatTaxonomyParsingVersion >= loadedTaxonomy.ParsingVersion) return;
            document.FixedFormatTaxonomyParsingVersion = loadedTaxonomy.ParsingVersion;
            DomainEvents.Raise(new TableRulesExclusionListUpdatedEvent());
        }

        /// <summary>
        /// Forces a reload of the taxonomy configuration by re-reading the TaxonomySelectorItems.xml file.
        /// This will ensure any selectors added, removed or modified will be picked up: the nodes
        /// are linked to their parents and the DPM and non-DPM views rebuilt, as the start's load does.
        /// </summary>
        public void ReloadTaxonomyConfiguration()
        {
            _taxonomyConfiguration = BeginLoadTaxonomyConfiguration();
            LoadCountryCodesForTaxonomyConfiguration();
        }

        public (string schemaName, string label) GetTaxonomyNameWithEntryPoint(ITaxonomyIdentifier taxonomyIdentifier)
        {
            var taxNode = FindTaxonomyConfigurationNode(taxonomyIdentifier);
            return (taxNode.SchemaName, taxNode.Label);
        }

        private IEnumerable<XbrlCustomType> BeginLoadTypes()
        {
            return _xmlService.LoadCustomTypes(Path.Combine(_configurationFolderLocator.ConfigurationFolderPath,
                @"BaseTypes.xml"));
        }

        private void EndLoadTypes(IAsyncResult result)
        {
            var typeLoader = (TypeLoader)((AsyncResult)result).AsyncDelegate;
            _baseTypes = typeLoader.EndInvoke(result);
            
            // The base types are cloned before consolidation so that the consolidated list does
            // not share objects with _baseTypes, which is still used for lookups.
            _consolidatedBaseTypes = ConsolidateTypes(new List<XbrlCustomType>(_baseTypes.Clone())).ToList();
        }

        private TaxonomySelectorItem BeginLoadTaxonomyConfiguration()
        {
            _logger.Debug("Entering BeginLoadTaxonomyConfiguration()");
            var taxonomyConfig = _xmlService.LoadTaxonomyConfiguration(_configurationFolderLocator.TaxonomiesFolderPath);
            // Root children get a null parent, so a jurisdiction node is one whose Parent is null.
            // TryLoadTaxonomy relies on this chain.
            SetParentInTaxonomyConfigurationNodes(null, taxonomyConfig.Children);
            _logger.Debug("Exiting BeginLoadTaxonomyConfiguration()");
            return taxonomyConfig;
        }

        private static void SetParentInTaxonomyConfigurationNodes(TaxonomySelectorItem parentTaxonomySelectorItem, IEnumerable<TaxonomySelectorItem> taxonomySelectorItems)
        {
            foreach (var taxonomySelectorItem in taxonomySelectorItems)
            {
                taxonomySelectorItem.Parent = parentTaxonomySelectorItem;
                SetParentInTaxonomyConfigurationNodes(taxonomySelectorItem, taxonomySelectorItem.Children);
            }
        }

        private void EndLoadTaxonomyConfiguration(IAsyncResult result)
        {
            _logger.Debug("Entering EndLoadTaxonomyConfiguration()");
            var taxonomyLoader = (TaxonomyLoader)((AsyncResult)result).AsyncDelegate;
            _taxonomyConfiguration = taxonomyLoader.EndInvoke(result);
            // Country codes and the DPM and non-DPM views are built here and again after the
            // countries load. Whichever loader finishes last produces views that contain both.
            LoadCountryCodesForTaxonomyConfiguration();
            _taxonomyConfigIsLoaded = true;
            _logger.Debug("Exiting EndLoadTaxonomyConfiguration()");
        }

        /// <summary>
        /// Works on a clone. It removes taxonomies whose DPM flag differs from dpmValue, then any
        /// authority left with no taxonomies, then any jurisdiction left with no authorities. Three
        /// levels are assumed: jurisdiction, authority, taxonomy.
        /// </summary>
        private TaxonomySelectorItem GetDataPointModelConfiguration(bool dpmValue, TaxonomySelectorItem baseConfigItem)
        {
            var manipulatedConfig = baseConfigItem.Clone(null);

            var jurisdictionsToDelete = new List<TaxonomySelectorItem>();

            foreach (var jurisdiction in manipulatedConfig.Children)
            {
                var authoritiesToDelete = new List<TaxonomySelectorItem>();

                foreach (var authority in jurisdiction.Children)
                {
                    authority.Children.Where(taxonomy => taxonomy.IsDataPointModel != dpmValue).ToList().ForEach(taxonomy => authority.Children.Remove(taxonomy));

                    if (authority.Children.Count == 0)
                    {
                        authoritiesToDelete.Add(authority);
                    }
                }

                authoritiesToDelete.ForEach(authority => jurisdiction.Children.Remove(authority));

                if (jurisdiction.Children.Count == 0)
                {
                    jurisdictionsToDelete.Add(jurisdiction);
                }
            }

            jurisdictionsToDelete.ForEach(jurisdiction => manipulatedConfig.Children.Remove(jurisdiction));

            return manipulatedConfig;
        }
        /// <summary>
        /// This method returns the list of all countries that can have OECD COuntry Code.
        /// This method filters the items i.e. removes comments and unwanted items.
        /// </summary>
        /// <returns>The list of all possible country for OECD Country Codes</returns>
        private IEnumerable<Country> BeginLoadCountriesList()
        {
            return _xmlService.LoadCountries(Path.Combine(_configurationFolderLocator.ConfigurationFolderPath, @"countries-iso3166.xml"));
        }
        private void EndLoadCountriesList(IAsyncResult result)
        {
            var countryLoader = (CountryLoader)((AsyncResult)result).AsyncDelegate;
            _countries = countryLoader.EndInvoke(result).ToList();
            _countriesIsLoaded = true;
            // This check is more required to load the country code for ESEF taxonomy which is already loaded when the value of countries list is read from resource file.
            LoadCountryCodesForTaxonomyConfiguration();
        }

        /// <summary>
        /// This method load the Country Code for the Taxonomy config having description same as Country Name.
        /// This method iterated just the first level of configuration and assign the code for the Jurisdiction Tag
        /// having the description same as the Country name
        /// </summary>
        private void LoadCountryCodesForTaxonomyConfiguration()
        {
            // Non-short-circuit &. Both operands are null checks with no side effects, so this
            // behaves like &&.
            if (_countries != null & _taxonomyConfiguration != null)
            {
                _taxonomyConfiguration.Children.ForEach(jurisdiction =>
                {
                    // Single throws if two countries share a name. A label with no matching
                    // country falls back to the label itself.
                    jurisdiction.Code = _countries.Where(country => country.Name == jurisdiction.Label)
                    .Select(country => country.Code)
                    .DefaultIfEmpty(jurisdiction.Label)
                    .Single();
                });
                _dpmTaxonomyConfiguration = GetDataPointModelConfiguration(true, _taxonomyConfiguration);
                _nonDpmTaxonomyConfiguration = GetDataPointModelConfiguration(false, _taxonomyConfiguration);
            }

        }


        private void EnsureTaxonomyIsLoaded(ITaxonomyIdentifier taxonomyId)
        {
            TryLoadTaxonomy(taxonomyId, string.Empty);
        }

        private TaxonomyNode LoadTaxonomyPresentation(TaxonomySelectorItem selectedItem)
        {
            // Wraps the generated presentation tree in an unnamed root, so Children[0] is always
            // the taxonomy node. That node takes the selector's display name and the type
            // "taxonomy".
            if (!selectedItem.PresentationDataPath.Any()) return null;
            var toReturn = new TaxonomyNode
            {
                Children =
                {
                    _xmlService.LoadGeneratedXml(selectedItem.AssemblyRef,
                    selectedItem.GetPresentationPath())
                }
            };
            toReturn.Children[0].DisplayLabel = selectedItem.DisplayName;
            toReturn.Children[0].Type = "taxonomy";
            toReturn.Children[0].TellChildrenThatYouAreTheirParent();
            return toReturn;
        }

        private IReadOnlyList<XbrlCustomType> LoadTaxonomyCustomTypes(TaxonomySelectorItem selectedItem)
        {
            var toReturn = new List<XbrlCustomType>();

            if (!string.IsNullOrEmpty(selectedItem.TypesPath))
            {
                toReturn = _xmlService.LoadCustomTypes(selectedItem.AssemblyRef,
                    selectedItem.TypesPath)
                    .ToList();

                foreach (var type in toReturn)
                {
                    if (string.IsNullOrEmpty(type.ImagePath))
                    {
                        // A type without an icon gets the dropdown icon if it is an enumeration.
                        // Otherwise it inherits an icon through its base-type chain, and that
                        // lookup throws when none is found.
                        type.ImagePath = type.IsEnumeration
                            ? "Dropdown.png"
                            : GetImagePathFromBaseType(type.BaseType, toReturn);
                    }
                }
            }

            return toReturn;
        }

        private IEnumerable<XbrlTypedDomainTypeDefinition>
            LoadTaxonomyTypedDomainDefinition(TaxonomySelectorItem selectedItem)
        {
            return string.IsNullOrEmpty(selectedItem.TypesPath)
                ? Enumerable.Empty<XbrlTypedDomainTypeDefinition>()
                : _xmlService.LoadTypedDomainDefinitions(selectedItem.AssemblyRef, selectedItem.TypesPath);
        }

        private DimensionalDefinition LoadTaxonomyDefinition(TaxonomySelectorItem selectedItem)
        {
            var perfId = PerformanceHelper.Start("TaxonomyService - Loading definition XML");

            var dim = selectedItem.DefinitionDataPath.Any()
                ? _xmlService.LoadDefinitionXml(selectedItem.AssemblyRef,
                    selectedItem.GetDefinitionPath())
                : null;

            PerformanceHelper.Stop(perfId);
            return dim;
        }

        private IReadOnlyCollection<ValidationEntryPoint> LoadTaxonomyValidation(TaxonomySelectorItem selectedItem)
        {
            if (!selectedItem.ValidationPathsByLanguageCode.Any())
            {
                return Common.Collections.CollectionEx.Empty<ValidationEntryPoint>();
            }

            return _xmlService.LoadValidations(selectedItem.AssemblyRef,
                    selectedItem.GetValidationPath())
                .ToReadOnly();
        }

        private IEnumerable<IDpmValidationRule> LoadTaxonomyDpmValidation(TaxonomySelectorItem selectedItem)
        {
            if (!selectedItem.DpmValidationPathsByLanguageCode.Any())
            {
                return Enumerable.Empty<IDpmValidationRule>();
            }

            return _xmlService.LoadDpmValidations(selectedItem.AssemblyRef,
                selectedItem.GetDpmValidationPath());
        }

        private string LoadTaxonomyFormulaLinkbaseValidation(TaxonomySelectorItem selectedItem)
        {
            if(!selectedItem.FormulaLinkbaseValidationPathsByLanguageCode.Any())
            {
                return string.Empty;
            }

            return _xmlService.LoadXmlFileAsString(selectedItem.AssemblyRef,
                    selectedItem.GetFormulaLinkbaseValidationPath());
        }

        private string LoadCalculationLinkbase(TaxonomySelectorItem selectedItem)
        {
            if(!selectedItem.CalculationPathsByLanguageCode.Any())
            {
                return string.Empty;
            }

            return _xmlService.LoadXmlFileAsString(selectedItem.AssemblyRef,
                    selectedItem.GetCalculationPath());
        }

        private TableLayoutDefinition LoadTableEntryDefinition(string assemblyPath, string tableEntryPath,string tableEntryId)
        {
            var perfId = PerformanceHelper.Start($"TaxonomyService - Loading table entry definition XML - {tableEntryPath}");
            var returnValue = _xmlService.LoadTableDefinition(assemblyPath, tableEntryPath, tableEntryId);
            // The file name is recorded on definitions that can hold one, so it can be traced
            // later. The cast throws if the serializer returned some other type.
            if (returnValue is IFileNameAware fileNameAware) fileNameAware.FileName = tableEntryPath;
            PerformanceHelper.Stop(perfId);
            return (TableLayoutDefinition)returnValue;
        }


        /// <summary>
        /// Builds and caches one taxonomy. It runs under LoadTaxonomiesLock, taken by its callers.
        /// It finds the configuration node, reads all parts in parallel, post-processes the
        /// dimensions and types, and then replaces any other-language entry with the same unique
        /// id. It does nothing when the taxonomy is already loaded, and also when no configuration
        /// node matches.
        /// </summary>
        private void TryLoadTaxonomy(ITaxonomyIdentifier taxonomyId, string authorityId, bool clearDPMCache = true)
        {
            if (IsTaxonomyLoaded(taxonomyId, authorityId))
            {
                return;
            }

            // Log
            var logMessage = "LoadTaxonomy() " + "TaxonomyID = '" + taxonomyId.UniqueId + "' , AuthorityID = '" + authorityId + "'  -  Start";
            var sw = new Stopwatch();
            sw.Start();

            _logger.Debug(logMessage);

            // find the selector item for the given id
            var perfIdFindConfig = PerformanceHelper.Start("TaxonomyService.LoadTaxonomy() - Find taxonomy config node");
            TaxonomySelectorItem selectedItem = null;
            TaxonomySelectorItem foundJurisdictionParent = null;
            if (!string.IsNullOrEmpty(authorityId))
            {
                var foundAuthorityParent = FindTaxonomyConfigurationNode(authorityId, string.Empty, _taxonomyConfiguration, false);
                selectedItem = FindTaxonomyConfigurationNode(taxonomyId.UniqueId, taxonomyId.LanguageCode, foundAuthorityParent, true);
                foundJurisdictionParent = selectedItem?.Parent;
            }
            else
            {
                selectedItem = FindTaxonomyConfigurationNode(taxonomyId);
                foundJurisdictionParent = selectedItem?.Parent;
            }
            PerformanceHelper.Stop(perfIdFindConfig);

            if (selectedItem != null)
            {
                // DPM taxonomies are large and resource-intensive therefore having more than one taxonomy loaded by a DPM tool can quickly max out the system
                // requirements - i.e. you would just need to work through about 56,000 rand files with 2 taxonomies loaded to overload the app on 8gb - therefore
                // we treat DPM taxonomies as special and dump the loaded taxonomies cache prior to taxonomy loading for a DPM document.
                if (selectedItem.IsDataPointModel && clearDPMCache)
                {
                    _loadedTaxonomies.Clear();
                }
                // loadedTaxonomy is an entry with the same unique id in any language. When it is
                // present, the formula and calculation linkbases are not reread and stay empty
                // strings, and the extension taxonomy is reused instead of loaded.
                Option<ApplicationTaxonomy> loadedTaxonomy = _loadedTaxonomies.TryFirst(ti => ti.Key.UniqueId == taxonomyId.UniqueId).FastMap(p => p.Value);
                string formulaLinkbaseValidationsSourceXml;

                var tasks = new List<Task>();

                var presentationTask = Task.Run(() => LoadTaxonomyPresentation(selectedItem));
                var baseTypesTask = Task.Run(() => LoadTaxonomyCustomTypes(selectedItem));
                var typedDomainDefinitionsTask = Task.Run(() => LoadTaxonomyTypedDomainDefinition(selectedItem));
                var definitionTask = Task.Run(() => LoadTaxonomyDefinition(selectedItem));
                var validationsTask = Task.Run(() => LoadTaxonomyValidation(selectedItem));
                var dpmValidationsTask = Task.Run(() => LoadTaxonomyDpmValidation(selectedItem));
                var formulaLinkbaseValidationsTask = loadedTaxonomy.MatchResult(_ => Task.FromResult(string.Empty), () => Task.Run(() => LoadTaxonomyFormulaLinkbaseValidation(selectedItem)));
                var calculationsTask = loadedTaxonomy.MatchResult(_ => Task.FromResult(string.Empty), () => Task.Run(() => LoadCalculationLinkbase(selectedItem)));

                tasks.Add(presentationTask);
                tasks.Add(baseTypesTask);
                tasks.Add(typedDomainDefinitionsTask);
                tasks.Add(definitionTask);
                tasks.Add(validationsTask);
                tasks.Add(dpmValidationsTask);
                tasks.Add(formulaLinkbaseValidationsTask);
                tasks.Add(calculationsTask);

                var tableEntryTasks = new List<Task<TableLayoutDefinition>>();

                if (selectedItem.IsDataPointModel)
                {
                    foreach (var (tableEntryId, tableEntryPath) in selectedItem.TableEntries)
                    {
                        var tableEntryTask = Task.Run(() => LoadTableEntryDefinition(selectedItem.AssemblyRef, tableEntryPath, tableEntryId));
                        tasks.Add(tableEntryTask);
                        tableEntryTasks.Add(tableEntryTask);
                    }
                }

                // The tasks are polled rather than awaited, so that ForceUiPump can be raised
                // every 100 ms while loading. Task.Result below then never blocks. A faulted task
                // throws an AggregateException at its Result, which the calling GetTaxonomy or
                // LoadTaxonomies logs before returning null.
                while (!tasks.All(task => task.IsCompleted))
                {
                    Thread.Sleep(100);
                    ForceUiPump.Raise(this, new EventArgs());
                }

                TaxonomyNode presentation = presentationTask.Result;
                DimensionalDefinition definition = definitionTask.Result;
                var typedDimensions = new List<TypedDimensionNode>();
                // The hypercube post-processing only runs when a definition path exists. It
                // dereferences the definition, so it would fail on the null that
                // LoadTaxonomyDefinition returns for an empty path.
                if (selectedItem.DefinitionDataPath.Count > 0)
                {
                    definition = ProcessDimensionDefinitionHypercubeConjunctions(definition);
                    IReadOnlyCollection<IDimensionNode> dimensionNodes = GetDimensionNodes(definition);

                    typedDimensions = dimensionNodes
                        .OfType<TypedDimensionNode>()
                        .ToList();

                    if (!selectedItem.IsDataPointModel)
                    {
                        StartChangesTrackingForFreeFormatDimensionNodes(dimensionNodes);
                    }
                }

                var types = new List<XbrlCustomType>();
                // Global base types go first, so that custom types can resolve their BaseType
                // chains to them during consolidation. Consolidation clones every type, so setting
                // TaxonomyId afterwards does not change _baseTypes.
                types.AddRange(_baseTypes);

                IReadOnlyList<XbrlCustomType> xbrlCustomTypes = baseTypesTask.Result;
                types.AddRange(xbrlCustomTypes);

                types = new List<XbrlCustomType>(ConsolidateTypes(types));

                types.ForEach(constype => { constype.TaxonomyId = taxonomyId.UniqueId; });

                IEnumerable<XbrlTypedDomainTypeDefinition> typedDomainDefinitions = typedDomainDefinitionsTask.Result;
                IReadOnlyCollection<ValidationEntryPoint> validationEntryPoints = validationsTask.Result;
                IEnumerable<IDpmValidationRule> dpmValidationRules = dpmValidationsTask.Result;
                formulaLinkbaseValidationsSourceXml = formulaLinkbaseValidationsTask.Result;
                var calculationsXml = calculationsTask.Result;

                var languages = selectedItem.PresentationDataPath.Keys.ToList();

                var loadedTableEntries = new List<TableLayoutDefinition>();
                if (tableEntryTasks.Count > 0)
                {
                    foreach (var tableEntryTask in tableEntryTasks)
                    {
                        var tableEntry = tableEntryTask.Result;
                        loadedTableEntries.Add(tableEntry);
                    }
                }

                // Namespaces come from the presentation root when there is one, then from the
                // definition, and otherwise stay empty.
                var xmlNamespaces = presentation != null
                    ? presentation.Children[0].NamespaceReferences.ToList()
                    : definition != null ? definition.NamespaceReferences : new List<NamespaceReference>();

                var taxonomyToLoad = new ApplicationTaxonomy
                {
                    UniqueId = taxonomyId.UniqueId,
                    Language = selectedItem.LanguageCode,
                    AutomaticIncludes =
                        new List<AutomaticInclude>(selectedItem.AutomaticIncludes.Clone()),
                    DisplayName = selectedItem.DisplayName,
                    Label = selectedItem.Label,
                    SchemaName = selectedItem.SchemaName,
                    SchemaReference = selectedItem.SchemaReference,
                    Schemes = selectedItem.Schemes,
                    Presentation = presentation, // Might be null
                    Definition = definition,
                    TypedDomainDefinitions = typedDomainDefinitions.ToList(),
                    TypedDimensions = typedDimensions,
                    XmlNamespaces = xmlNamespaces,
                    EntryPointId = selectedItem.EntryPointId,
                    CustomXbrlName = selectedItem.CustomXbrlName,
                    TaxonomyGroupId = foundJurisdictionParent.UniqueId,
                    IsEsefBasedTaxonomy = foundJurisdictionParent.IsEsefBasedTaxonomy,
                    IsTaxonomyExtensionSupported = foundJurisdictionParent.IsTaxonomyExtensionSupported,
                    UsedSchemaLocationsByPrefix = foundJurisdictionParent.UsedSchemaLocationsByPrefix,
                    TaxonomyGroupName = foundJurisdictionParent.Label,
                    ValidationRules = GetValidationRules(validationEntryPoints, taxonomyId).ToList(),
                    DpmValidationRules = dpmValidationRules.ToList(),
                    HasFormulaLinkbaseValidation = loadedTaxonomy.MatchResult(t => t.HasFormulaLinkbaseValidation, () => !string.IsNullOrWhiteSpace(formulaLinkbaseValidationsSourceXml)),
                    Languages = languages,
                    AuthorityId = string.IsNullOrWhiteSpace(authorityId) ? foundJurisdictionParent.Parent.UniqueId : authorityId,
                    IsDataPointModel = selectedItem.IsDataPointModel,
                    TableGroupInfo = selectedItem.TableGroupInfo
                };

                _taxonomyMetadataReader.TryRead(selectedItem.AssemblyRef).MatchExec(m =>
                {
                    taxonomyToLoad.ParsingVersion = m.ParsingVersion;
                });

                taxonomyToLoad.SetTypes(types);
                taxonomyToLoad.TableDefinitions.AddRange(loadedTableEntries);
                taxonomyToLoad.VariableScales.AddRange(foundJurisdictionParent.VariableScales);
                taxonomyToLoad.Precisions.AddRange(foundJurisdictionParent.Precisions);
                taxonomyToLoad.ProcessNameCaches();

                if (taxonomyToLoad.IsTaxonomyExtensionSupported)
                {
                    taxonomyToLoad.ExtensionTaxonomy = ReloadExtensionTaxonomy(selectedItem, loadedTaxonomy, taxonomyToLoad);
                }

                // When a same-id taxonomy was already loaded, only the presentation event is
                // raised here. A fresh load raises it at the end, after the formula and
                // calculation events.
                if (loadedTaxonomy.HasValue)
                {
                    DomainEvents.Raise(new TaxonomyPresentationLoadedEvent(taxonomyToLoad));
                }

                // Load dimension defaults if required
                if (!String.IsNullOrWhiteSpace(selectedItem.DimensionDefaultMembersPath))
                {
                    taxonomyToLoad.DimensionDefaultMembers.AddRange(_xmlService.LoadDimensionDefaultMembers(selectedItem.AssemblyRef, selectedItem.DimensionDefaultMembersPath));
                }
                // Remove language duplicates from currently loaded taxonomies (Filtered by taxonomy id though, NOT language code)
                RemoveLanguageDuplicates(taxonomyId);
                // The key is cloned so that later changes to the caller's identifier cannot alter
                // the dictionary key.
                _loadedTaxonomies.Add((ITaxonomyIdentifier)((ICloneable)taxonomyId).Clone(), taxonomyToLoad);
                foreach (var tableDefinition in taxonomyToLoad.TableDefinitions)
                {
                    ProcessTableDefinition(tableDefinition, taxonomyToLoad);
                }

                // Filtering runs after ProcessTableDefinition has set the cell types, and it
                // replaces the unfiltered list assigned in the initialiser.
                taxonomyToLoad.DpmValidationRules = _dpmValidationRulesFilter.FilterRulesForEntryPoint(taxonomyToLoad).ToList();

                if (!loadedTaxonomy.HasValue)
                {
                    DomainEvents.Raise(new FormulaLinkbaseValidationsLoadedEvent(formulaLinkbaseValidationsSourceXml, taxonomyToLoad.EntryPointId, taxonomyToLoad.Language));
                    DomainEvents.Raise(new CalculationsLoadedEvent(calculationsXml, taxonomyToLoad.EntryPointId));

                    DomainEvents.Raise(new TaxonomyPresentationLoadedEvent(taxonomyToLoad));
                }
            }

            sw.Stop();
        }

        /// <summary>
        /// A single validation entry point with no ids applies to every taxonomy. Otherwise only
        /// rules whose entry point lists this unique id are kept. No entry points at all yields no
        /// rules.
        /// </summary>
        private static IEnumerable<IAuthorityValidationRule> GetValidationRules(IReadOnlyCollection<ValidationEntryPoint> validationEntryPoints, ITaxonomyIdentifier taxonomyId)
        {
            return validationEntryPoints.TrySingle().Match(out ValidationEntryPoint returnValue) && returnValue.Ids.Any() == false
                ? returnValue.ValidationRules
                : validationEntryPoints.Where(ep => ep.Ids.Contains(taxonomyId.UniqueId)).SelectMany(ep => ep.ValidationRules);
        }

        /// <summary>
        /// Fills each cell's type, element name and data type from its first "concept" constraint.
        /// Data types are cached per concept within one table. Typed-row tables also get their
        /// blocked column indices. Cells with no concept constraint, or with no matching taxonomy
        /// node, are left untouched.
        /// </summary>
        private void ProcessTableDefinition(TableLayoutDefinition tableDefinition, ApplicationTaxonomy taxonomy)
        {
            var layoutElementsToLocalTagTypes = new Dictionary<string, DataType>();
            IValidationService validationService = _container.Resolve<IValidationService>();
            foreach (var tableCellData in tableDefinition.CellData)
            {
                var constraint = tableCellData.Constraints
                    .Where(constraint => constraint.Type == "concept").FirstOrDefault();
                if (constraint != null)
                {
                    var taxNode = taxonomy.TryGetFirstTaxonomyNodeByElementName(constraint.Value);
                    if (taxNode != null)
                    { 
                        tableCellData.TypeName = taxNode.Type;
                        tableCellData.ElementName = taxNode.Name;
                        if (!layoutElementsToLocalTagTypes.ContainsKey(constraint.Value))
                        {
                            DataType dataType = validationService.GetTagDataType(taxNode.Type, taxonomy);
                            layoutElementsToLocalTagTypes.Add(constraint.Value, dataType);
                        }
                        tableCellData.DataType = layoutElementsToLocalTagTypes[constraint.Value];
                    }
                }
            }

            if (!tableDefinition.IsTypedRows) return;
            tableDefinition.BlockedColumnIndices =
             this.VariableRowBlockedColumnDetector.GetBlockedColumnIndices(taxonomy, tableDefinition).ToReadOnly();
        }

        /// <summary>
        /// Rebuilds the definition so that each primary item's "all" hypercube reference absorbs
        /// every "notAll" reference with the same role, producing one conjoined hypercube whose
        /// excluded members are removed. Hypercubes not touched by a conjunction are copied across
        /// unchanged. Afterwards, dimension defaults are collected per hypercube role and
        /// back-filled across roles.
        /// </summary>
        private DimensionalDefinition ProcessDimensionDefinitionHypercubeConjunctions(DimensionalDefinition dimensionDef)
        {
            var returnValue = new DimensionalDefinition();

            // Copy minimum required things that don't need any processing as is from incoming dimensionDef
            returnValue.DimensionsWithoutHypercube = dimensionDef.DimensionsWithoutHypercube;
            returnValue.NamespaceReferences = new List<NamespaceReference>(dimensionDef.NamespaceReferences);

            foreach (var key in dimensionDef.PrimaryItems.Keys)
            {
                var primaryItem = dimensionDef.PrimaryItems[key];
                if (primaryItem.Hypercubes.Any(hcRef => hcRef.HypercubeReferenceType == HypercubeReferenceType.NotAll))
                {// Combination of ALL + NotAll HC references and any conjunction processing
                    List<HypercubeReference> allHCs = primaryItem.Hypercubes.Where(hcRef => hcRef.HypercubeReferenceType == HypercubeReferenceType.All).ToList();
                    List<HypercubeReference> notAllHCs = primaryItem.Hypercubes.Where(hcRef => hcRef.HypercubeReferenceType == HypercubeReferenceType.NotAll).ToList();

                    // Each "all" reference starts from its own clone so that the source
                    // definition's hypercube is never edited in place. The clone is compared with
                    // the original afterwards to tell whether any conjunction took place.
                    allHCs.ForEach(allHCRef =>
                    {
                        HypercubeReference cloneOfAllHCRef = (HypercubeReference)allHCRef.Clone();
                        HypercubeNode conjoinedHC = (HypercubeNode)dimensionDef.Hypercubes[allHCRef].Clone();

                        notAllHCs.ForEach(notAllHCRef =>
                        {
                            if (HypercubesAreConjunctionCompatible(allHCRef, notAllHCRef))
                            {
                                // Remove HC ref that will form the conjoined HC
                                primaryItem.Hypercubes.Remove(notAllHCRef);

                                // Get conjoined href and HC
                                cloneOfAllHCRef = GetConjoinedHypercubeReference(cloneOfAllHCRef, notAllHCRef);
                                // If an earlier primary item already produced this conjoined
                                // reference, the stored hypercube is reused instead of subtracting
                                // again. For example, "A" + "B" yields the href id "AB" whichever
                                // primary item reaches it first.
                                if (!returnValue.Hypercubes.ContainsKey(cloneOfAllHCRef))
                                {// There isn't an existing conjunction compatible hc that gets the same conjoined href
                                    conjoinedHC = GetConjoinedHypercube(conjoinedHC, dimensionDef.Hypercubes[notAllHCRef]);
                                }
                            }
                        });

                        // The reference only differs from the original when at least one
                        // compatible "notAll" reference was folded in. When none matched, the
                        // original "all" reference stays and is copied below as is.
                        if (!cloneOfAllHCRef.Equals(allHCRef))
                        {// A conjunction has succeeded
                            // Now just replace the allHCRef with the new conjoined one       
                            primaryItem.Hypercubes.Remove(allHCRef);
                            
                            // If hc has no dimensions, it is redundant
                            if (conjoinedHC.Dimensions.Count > 0)
                            {
                                // Replace allHCRef with new one
                                primaryItem.Hypercubes.Add(cloneOfAllHCRef);

                                // Add the conjoined hypercube to the return values
                                if (!returnValue.Hypercubes.ContainsKey(cloneOfAllHCRef))
                                {// This is the first time this HCRef has been encountered as the result of a potential conjunction
                                    returnValue.Hypercubes.Add(cloneOfAllHCRef, conjoinedHC);
                                }
                            }                            
                        }
                    });
                }
                // Add the primaryItem to the return value.
                returnValue.PrimaryItems.Add(key, primaryItem);

                // Take the primary item's hypercube refs and stick them into the return value as well so that they can be
                // correctly associated with primary items and so hypercube the dimensions in hypercube can be determined.
                primaryItem.Hypercubes.ToList().ForEach(hcRef =>
                {
                    if (!returnValue.Hypercubes.ContainsKey(hcRef))
                    {
                        returnValue.Hypercubes.Add(hcRef, dimensionDef.Hypercubes[hcRef]);
                    }
                });
            }

            // Resolve potential dimension default errors
            List<string> dimDefs = new List<string>();

            foreach (var key in returnValue.Hypercubes.Keys)
            {
                var hypercubeRole = key.HypercubeRoleId;
                if (!returnValue.DimensionDefaultsByHypercubeRole.ContainsKey(hypercubeRole))
                {
                    returnValue.DimensionDefaultsByHypercubeRole.Add(hypercubeRole, new Dictionary<string, string>());
                }

                foreach (var dim in returnValue.Hypercubes[key].Dimensions)
                {
                    if(dim is DimensionNode)
                    {
                        DimensionNode dimensionNode = (DimensionNode)dim;
                    
                        var name = dimensionNode.Name;
                        var defaultMember = dimensionNode.FindDomainMemberById(dimensionNode.DimensionDefaultMemberId);
                        if (defaultMember != null)
                        {// The dimension default member was found
                            var defaultName = defaultMember.Name;
                            if (!returnValue.DimensionDefaultsByHypercubeRole[hypercubeRole].ContainsKey(name))
                            {
                                returnValue.DimensionDefaultsByHypercubeRole[hypercubeRole].Add(name, defaultName);
                            }
                        }
                        else
                        {// The dim default member wasn't found
                            // The '¬' separator is used to pack the role and the dimension name
                            // into one string, which is split again below. It assumes that neither
                            // part contains '¬'.
                            var defLookup = $"{hypercubeRole}¬{name}";
                            dimDefs.Add(defLookup);
                        }
                    }
                }
            }

            // Resolve the dimdefs that have not been found by searching files in other hypercube roles
            foreach (var lookup in dimDefs)
            {
                string[] parts = lookup.Split('¬');
                string requestingHCRole = parts[0];
                string requestedDim = parts[1];
                string foundDefault = string.Empty;
                foreach (var key in returnValue.DimensionDefaultsByHypercubeRole.Keys)
                {
                    if(returnValue.DimensionDefaultsByHypercubeRole[key].ContainsKey(requestedDim))
                    {
                        foundDefault = returnValue.DimensionDefaultsByHypercubeRole[key][requestedDim];
                    }

                    if(!string.IsNullOrEmpty(foundDefault))
                    {// Default was found, break out of loop
                        break;
                    }
                }

                if(!string.IsNullOrEmpty(foundDefault))
                {// Add found default to the requestingHCRole
                    if(!returnValue.DimensionDefaultsByHypercubeRole[requestingHCRole].ContainsKey(requestedDim))
                    {
                        returnValue.DimensionDefaultsByHypercubeRole[requestingHCRole].Add(requestedDim, foundDefault);
                    }
                }
            }
            return returnValue;
        }

        /// <summary>
        /// Subtracts a "notAll" hypercube from a clone of an "all" hypercube. Leaf members of each
        /// shared dimension are removed from the "all" domains. A dimension that ends up with no
        /// domains is dropped, and so is one where the "notAll" side lists no domains at all,
        /// because then the whole dimension is excluded.
        /// </summary>
        private HypercubeNode GetConjoinedHypercube(HypercubeNode all, HypercubeNode notAll)
        {
            // Clone the "All" HC to start building the conjoined one from
            var returnValue = (HypercubeNode)all.Clone();
            foreach (var notAllDim in notAll.Dimensions)
            {
                var allDim = returnValue.Dimensions.Where(dim => dim.Id == notAllDim.Id).FirstOrDefault();

                if (allDim != null)
                {
                    if (notAllDim.Domains.Count > 0)
                    {// Remove from the lowest level children of the NOT ALL dim from the ALL dim
                        // Only leaf members are removed, and they are matched by name at any
                        // depth. A parent member in the "all" tree can therefore remain while its
                        // children are gone.
                        var notAllMembers = GetLowestLevelMembers(notAllDim.Domains);
                        notAllMembers.ToList().ForEach(member =>
                        {
                            RemoveMember(allDim.Domains, member);
                        });
                        if (allDim.Domains.Count == 0)
                        {// Remove the dim from the allHC (it doesn't apply because of the _Not_All_)
                            returnValue.Dimensions.Remove(allDim);
                        }
                    }
                    else if (allDim != null)
                    {// Not All does not have any members to limit the scope of the allDim 
                        returnValue.Dimensions.Remove(allDim);
                    }
                }
            }
            return returnValue;
        }

        /// <summary>
        /// Removes a member matching by name at this level. When there is no match here, it
        /// recurses into every child collection, so every nested occurrence is removed and not just
        /// the first.
        /// </summary>
        private void RemoveMember(ObservableCollection<IDomainMemberNode> allMembers, IDomainMemberNode notAllMember)
        {
            var allMember = allMembers.Where(allMember => allMember.Name == notAllMember.Name).FirstOrDefault();
            if (allMember != null)
            {// this is the member to remove
                allMembers.Remove(allMember);
            }
            else
            {// Search lower level children of the allMembers
                allMembers.ToList().ForEach(member =>
                {
                    RemoveMember(member.Children, notAllMember);
                });
            }
        }

        /// <summary>
        /// A domain with no children counts as a leaf itself. For example, domains [A{A1,A2}, B]
        /// give [A1, A2, B].
        /// </summary>
        private List<IDomainMemberNode> GetLowestLevelMembers(IEnumerable<IDomainMemberNode> domainList)
        {
            var returnValue = new List<IDomainMemberNode>();

            domainList.ToList().ForEach(domain =>
            {
                if (domain.Children.Count == 0)
                {
                    returnValue.Add(domain);
                }
                else
                {
                    returnValue.AddRange(GetLowestLevelMembers(domain.Children));
                }
            });

            return returnValue;
        }

        /// <summary>
        /// The conjoined href id is the concatenation of both href ids, and the role of the "all"
        /// side is kept. Equal concatenations therefore map to the same key in the result
        /// dictionary.
        /// </summary>
        private HypercubeReference GetConjoinedHypercubeReference(HypercubeReference allHCRef, HypercubeReference notAllHCRef)
        {
            return new HypercubeReference
            {
                HypercubeHrefId = $"{allHCRef.HypercubeHrefId}{notAllHCRef.HypercubeHrefId}",
                HypercubeRoleId = allHCRef.HypercubeRoleId,
                HypercubeReferenceType = HypercubeReferenceType.Conjoined
            };
        }

        /// <summary>
        /// References are treated as compatible when they share a hypercube role. Dimensions are
        /// not compared here.
        /// </summary>
        private bool HypercubesAreConjunctionCompatible(HypercubeReference all, HypercubeReference notAll)
        {
            return all.HypercubeRoleId == notAll.HypercubeRoleId;
        }

        private bool HypercubesAreConjunctionCompatible(HypercubeNode all, HypercubeNode notAll)
        {
            var returnValue = true;

            var allDimensionIds = all.Dimensions.Select(dim => dim.Id);

            notAll.Dimensions.Select(dim => dim.Id).ToList().ForEach(notDimId =>
            {
                if (!allDimensionIds.Contains(notDimId))
                {
                    returnValue = false;
                }
            });

            return returnValue;
        }

        private IReadOnlyCollection<IDimensionNode> GetDimensionNodes(DimensionalDefinition dimensionDef)
        {
            return dimensionDef.Hypercubes.Values
                .SelectMany(hcNode => hcNode.Dimensions)
                .Distinct()
                .ToReadOnly();
        }

        private void StartChangesTrackingForFreeFormatDimensionNodes(IEnumerable<IDimensionNode> dimensionNodes)
        {
            foreach (var dimNode in dimensionNodes)
            {
                dimNode.StartDomainMemberChangesTracking();
            }
        }

        /// <summary>
        /// Consolidates the types meaning the base type of each type is specified fully rather than
        /// by inheriting from the previous type in the list.  For example; if the xml has loayalty:RewardItemCodeItemType
        /// of type nonnum:lisCodeItemType etc etc down to xbrli:normalizedStringItemType then the consolidated
        /// type output will have all the restrictions required of the lowest level parent type combined into
        /// a single object.
        /// </summary>
        /// <param name="consolidatedTypes">The list of types that requires consolidating</param>
        /// <returns>The consolidated list of type definitions.</returns>
        private IEnumerable<XbrlCustomType> ConsolidateTypes(IEnumerable<XbrlCustomType> consolidatedTypes)
        {
            var returnValue = new List<XbrlCustomType>();
            var errorMessage = new StringBuilder();
            foreach (var typeDefinition in consolidatedTypes)
            {
                returnValue.Add(CreateConsolidatedType(typeDefinition, consolidatedTypes.ToList(), ref errorMessage));
            }

            return returnValue;
        }

        /// <summary>
        /// Recursively works its way through the chain of types contained inside the
        /// XBRL customtype files until all the required restrictions are satisfied.
        /// then returns the required information for serializing.
        /// </summary>
        /// <param name="typeDefinition">The type definition </param>
        /// <param name="allTypes">List of all types</param>
        /// <param name="errorMessage">The error message.</param>
        /// <returns>The consolidated <see cref="XbrlCustomType"/>, or null when the type definition is null.</returns>
        private XbrlCustomType CreateConsolidatedType(XbrlCustomType typeDefinition, List<XbrlCustomType> allTypes, ref StringBuilder errorMessage)
        {
            if (typeDefinition != null)
            {
                // track the chain of parent types requried for consolidating
                List<XbrlCustomType> parentTypes = new List<XbrlCustomType>
                {
                    typeDefinition
                };

                XbrlCustomType currentType = typeDefinition;
                while (!IsLowestLevelType(currentType.BaseType))
                {
                    XbrlCustomType parentType = allTypes.Where(type => type.TypeName == currentType.BaseType).FirstOrDefault();

                    if (parentType != null)
                    {
                        parentTypes.Add(parentType);
                        currentType = parentType;
                    }
                    else
                    {
                        errorMessage.AppendFormat(Properties.Resources.TaxonomyServiceTypeNotFoundWithinTaxonomy, currentType.BaseType);
                        break;
                    }
                }

                XbrlCustomType returnValue = (XbrlCustomType)typeDefinition.Clone();

                foreach (var parentType in parentTypes)
                {
                    if (string.IsNullOrEmpty(returnValue.ImagePath) && !string.IsNullOrEmpty(parentType.ImagePath))
                    {
                        returnValue.ImagePath = parentType.ImagePath;
                    }


                    returnValue.Restrictions.Add(new XsdTypeRestriction
                    {
                        Value = parentType.TypeName,
                        Type = XsdTypeRestrictionType.SubType
                    });

                    // A type's own restrictions are already on the clone, so they are only copied
                    // from ancestors. Copying them again would duplicate them.
                    if (parentType.TypeName != typeDefinition.TypeName)
                    {
                        returnValue.Restrictions.AddRange(parentType.Restrictions);

                        if (IsLowestLevelType(parentType.BaseType))
                        {
                            returnValue.BaseType = parentType.BaseType;
                        }
                    }
                }

                return returnValue;
            }

            return null;
        }

        /// <summary>
        /// This is a substring test. Any type name containing "System" or "Data.QName" anywhere
        /// ends the chain. A null name throws.
        /// </summary>
        private static bool IsLowestLevelType(string typeName) => typeName.Contains("System") || typeName.Contains("Data.QName");

        /// <summary>
        /// Resolves an icon by first looking up the base type among the global base types. Failing
        /// that, it follows the custom type chain up to the first name that is not a custom type
        /// and tries the base types again. The final fallback is the image of the last custom type
        /// visited. It throws when none of these gives an image. A cyclic custom chain never
        /// terminates.
        /// </summary>
        private string GetImagePathFromBaseType(string baseTypeName, List<XbrlCustomType> customList)
        {
            string returnValue = _baseTypes.FirstOrDefault(t => t.TypeName == baseTypeName)?.ImagePath;
            string customImagePath = string.Empty;
            if (returnValue == null)
            {
                string customBaseType = baseTypeName;
                bool notFound = false;
                while (!notFound)
                {
                    var loopValue = customList.FirstOrDefault(t => t.TypeName == customBaseType);
                    if (loopValue != null)
                    {
                        customBaseType = loopValue.BaseType;
                        customImagePath = loopValue.ImagePath;
                    }
                    else
                    {
                        notFound = true;
                    }
                }

                returnValue = _baseTypes.FirstOrDefault(t => t.TypeName == customBaseType)?.ImagePath;
                if (returnValue == null)
                {
                    if (string.IsNullOrWhiteSpace(customImagePath))
                    {
                        throw new ArgumentException(string.Format(Properties.Resources.TaxonomyServiceCannotFindTypeForProvidedTypeName, baseTypeName));
                    }

                    returnValue = customImagePath;
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Purge old taxonomies that were added to the dictionary purely due to being from a different language to the
        /// same taxonomy.  The dictionary is unique by language/identifiers in a combined fashion in an attempt to
        /// store taxonomies that differ from each other by only having a different language.
        /// </summary>
        /// <param name="taxonomyId">Id of taxonomy we are loading to check that we are not duplicating languages</param>
        private void RemoveLanguageDuplicates(ITaxonomyIdentifier taxonomyId)
        {
            _loadedTaxonomies.Keys.Where(loadedId => loadedId.UniqueId == taxonomyId.UniqueId).ToList()
                .ForEach(id => _loadedTaxonomies.Remove(id));
        }

        /// <summary>
        /// Depth-first search by unique id. When useLanguageCode is set, a node only matches if it
        /// has a presentation path for that language. Otherwise the first presentation language is
        /// picked. A match writes LanguageCode onto the shared configuration node, so the last
        /// lookup wins for every caller. The search stops descending at the first node with a
        /// matching id, even if the language test then fails.
        /// </summary>
        private TaxonomySelectorItem FindTaxonomyConfigurationNode(string taxonomyIdUniqueId, string taxonomyIdLanguageCode, TaxonomySelectorItem item, bool useLanguageCode)
        {
            TaxonomySelectorItem returnValue = null;
            if (item.UniqueId == taxonomyIdUniqueId)
            {
                if (useLanguageCode)
                {
                    if (item.PresentationDataPath.ContainsKey(taxonomyIdLanguageCode))
                    {
                        returnValue = item;
                        returnValue.LanguageCode = taxonomyIdLanguageCode;
                    }
                }
                else
                {
                    returnValue = item;
                    if (item.PresentationDataPath.Count > 0)
                    {
                        returnValue.LanguageCode = item.PresentationDataPath.Keys.ToList()[0];
                    }
                }
            }
            else
            {
                foreach (var subItem in item.Children)
                {
                    var loopValue = FindTaxonomyConfigurationNode(taxonomyIdUniqueId, taxonomyIdLanguageCode, subItem,
                        useLanguageCode);
                    if (loopValue != null)
                    {
                        returnValue = loopValue;
                        break;
                    }
                }
            }

            return returnValue;
        }

        public IEnumerable<TablesTreeItem> ConstructTablesTree(IReadOnlyCollection<ITableEditor> initialisedTables)
        {
            // NOTE!!
            // If you change way in which tables are grouped, then please make sure to update the logic
            // for UpdateTableWithinSheet method located in SheetLineageController.cs so that it works
            // appropriately.
            var toReturn = new List<TablesTreeItem>();
            if (initialisedTables.Count > 0)
            {
                // Every table is assumed to come from the first table's taxonomy. Tables are
                // grouped by definition id. A group with several sheets, or a multidimensional
                // one, becomes a parent node with one child per sheet.
                var taxonomyForFirstTable = GetTaxonomy(initialisedTables.First().Reference.TaxonomyId);
                if (taxonomyForFirstTable != null)
                {
                    var taxonomyRoot = new TablesTreeItem
                    {
                        Name = taxonomyForFirstTable.DisplayName,
                        TableTreeItemType = TablesTreeViewItemType.EntryNode,
                        IsSelected = false,
                        Children = new List<TablesTreeItem>()
                    };

                    var groupInfo = default(TableGroupInfo);
                    if (taxonomyForFirstTable.TableGroupInfo != null && taxonomyForFirstTable.TableGroupInfo.Count > 0)
                    {
                        // The group info for the taxonomy's language is required once any is
                        // present. The indexer throws when that language has no entry.
                        groupInfo = taxonomyForFirstTable.TableGroupInfo[taxonomyForFirstTable.Language];
                    }

                    foreach (var standardTables in initialisedTables.GroupBy(table => table.Reference.DefinitionId))
                    {
                        var firstTable = standardTables.First();
                        var tableIsTyped = firstTable.Definition.IsTypedRows;

                        var itemToAdd = new TablesTreeItem
                        {
                            Name = firstTable.Definition.TableName,
                            Children = new List<TablesTreeItem>(),
                            TableTreeItemType = GetTableType(firstTable.Reference.IsMultiDimensional, tableIsTyped, firstTable.Reference.IsTypedSheet)
                        };
                        itemToAdd.Table = firstTable;
                        if (standardTables.Count() > 1 || firstTable.Definition.IsMultiDimensional)
                        {
                            // Multi table standard
                            standardTables.ToList().ForEach(tab => itemToAdd.Children.Add(new TablesTreeItem
                            {
                                Name = tab.Reference.ShortName,
                                Table = tab,
                                Children = new List<TablesTreeItem>(),
                                TableTreeItemType = GetTableType(tab.Reference.IsMultiDimensional, tableIsTyped, tab.Reference.IsTypedSheet)
                            }));

                            var treeItemType = TablesTreeViewItemType.IsMultiDimensional;

                            if (tableIsTyped)
                            {
                                // A typed-row multitable becomes MultiDimensionalAndVariableRow or
                                // MultiDimensionalVariableRowAndTypedSheet depending on
                                // IsTypedSheet. An untyped one only changes type when it is both
                                // multidimensional and a typed sheet.
                                if (firstTable.Definition.IsMultiDimensional && !firstTable.Definition.IsTypedSheet)
                                {
                                    treeItemType = TablesTreeViewItemType.MultiDimensionalAndVariableRow;
                                }

                                if (firstTable.Definition.IsMultiDimensional && firstTable.Definition.IsTypedSheet)
                                {
                                    treeItemType = TablesTreeViewItemType.MultiDimensionalVariableRowAndTypedSheet;
                                }
                            }
                            else if (firstTable.Definition.IsMultiDimensional && firstTable.Definition.IsTypedSheet)
                            {
                                treeItemType = TablesTreeViewItemType.MultiDimensionalAndTypedSheet;
                            }

                            itemToAdd.TableTreeItemType = treeItemType;
                        }

                        if (groupInfo != null)
                        {
                            // A table that belongs to no configured group gets a group of its own,
                            // labelled with its table name. Groups are matched to existing tree
                            // nodes by label, so groups with the same label are merged.
                            var groupInWhichThisItemIsPresent = TryFindTableGroup(groupInfo, itemToAdd) ?? CreateDummyTableGroup(itemToAdd);

                            if (!taxonomyRoot.Children.Any(treeItem => treeItem.Name == groupInWhichThisItemIsPresent.GroupLabel))
                            {
                                TablesTreeItem tableGroup = new TablesTreeItem
                                {
                                    Name = groupInWhichThisItemIsPresent.GroupLabel,
                                    TableTreeItemType = TablesTreeViewItemType.IsGroup,
                                    Children = new List<TablesTreeItem>()
                                };
                                tableGroup.Children.Add(itemToAdd);
                                taxonomyRoot.Children.Add(tableGroup);
                            }
                            else
                            {
                                var tableGroup = taxonomyRoot.Children.FirstOrDefault(treeItem => treeItem.Name == groupInWhichThisItemIsPresent.GroupLabel);
                                if (tableGroup != null)
                                {
                                    tableGroup.Children.Add(itemToAdd);
                                }
                            }
                        }
                        else
                        {
                            taxonomyRoot.Children.Add(itemToAdd);
                        }
                    }

                    toReturn.Add(taxonomyRoot);
                }
            }

            return toReturn;
        }

        private static TableGroup TryFindTableGroup(TableGroupInfo groupInfo, TablesTreeItem itemToAdd) => groupInfo.TableGroups.FirstOrDefault(gp => gp.TableIds.Contains(itemToAdd.Table.Definition.DefinitionId));

        private static TableGroup CreateDummyTableGroup(TablesTreeItem itemToAdd) => new TableGroup { GroupLabel = itemToAdd.Table.Definition.TableName, TableIds = itemToAdd.Table.Definition.DefinitionId.Yield().ToList() };

        /// <summary>
        /// Untyped tables always come out as IsTableItem, whether or not they are multidimensional.
        /// Typed tables always come out as VariableRow. isTypedSheet is not used.
        /// </summary>
        private TablesTreeViewItemType GetTableType(bool isMultidimensional, bool isTypedDimensional, bool isTypedSheet)
        {
            var returnValue = TablesTreeViewItemType.IsTableItem;

            if (isMultidimensional && !isTypedDimensional)
            {
                returnValue = TablesTreeViewItemType.IsTableItem;
            }

            if (isTypedDimensional)
            {
                returnValue = TablesTreeViewItemType.VariableRow;
            }

            return returnValue;
        }

        public List<ApplicationTaxonomy> GetLoadedTaxonomies()
        {
            return _loadedTaxonomies.Values.ToList();
        }

        public ITypedDomainItem GetTypedDomainDefinition(string taxonomyId, TypedDimensionNode typedDimensionNode)
        {
            var neededTaxonomy = _loadedTaxonomies
                .Where(taxonomy => taxonomy.Value.UniqueId == taxonomyId)
                .Select(taxonomy => taxonomy.Value)
                .FirstOrDefault();

            // Only the first domain is used, and it must be a TypedDomainMemberNode. Otherwise the
            // member access below throws. The taxonomy lookup gives null when the id is not
            // cached, which also throws.
            var typedDomainMemberNode = typedDimensionNode.Domains[0] as TypedDomainMemberNode;

            TypedDomainItem typedDomainItem = new TypedDomainItem
            {
                TaxonomyId = taxonomyId,
                DimensionId = typedDimensionNode.Name,
            };

            // A type without a typed-domain definition is a single element typed either by a
            // built-in type or by a looked-up type. A type with one becomes a sequence of items,
            // one per sequence member.
            if (TryGetTypedDomainTypeDefinition(typedDomainMemberNode.Type, neededTaxonomy) == null)
            {
                typedDomainItem.ElementName = typedDomainMemberNode.Name;
                if (IsLowestLevelType(typedDomainMemberNode.Type))
                {
                    typedDomainItem.TypeDefinition = new XbrlCustomType
                    {
                        BaseType = typedDomainMemberNode.Type
                    };
                }
                else
                {
                    typedDomainItem.TypeDefinition = GetTypeDefinition(typedDomainMemberNode.Type);
                }
            }
            else
            {
                var typedDomainDefinition = TryGetTypedDomainTypeDefinition(typedDomainMemberNode.Type, neededTaxonomy);
                typedDomainItem.ElementName = typedDomainMemberNode.Name;
                foreach (var sequenceMember in typedDomainDefinition.SequenceMembers)
                {
                    typedDomainItem.Items.Add(GetTypedDomainItemDefinition(sequenceMember, neededTaxonomy));
                }
            }

            return typedDomainItem;
        }

        private ITypedDomainItem GetTypedDomainItemDefinition(XbrlTypedDomainItemDefinition sequenceMember, ApplicationTaxonomy targetTaxonomy)
        {
            TypedDomainItem domainItem = new TypedDomainItem
            {
                ElementName = sequenceMember.ItemName,
                MinOccurs = sequenceMember.MinOccurs,
                MaxOccurs = sequenceMember.MaxOccurs,
            };

            if (IsLowestLevelType(sequenceMember.Type))
            {
                domainItem.TypeDefinition = new XbrlCustomType
                {
                    BaseType = sequenceMember.Type
                };
            }
            else
            {
                domainItem.TypeDefinition = GetTypeDefinition(sequenceMember.Type);
            }
            return domainItem;
        }

        private static XbrlTypedDomainTypeDefinition TryGetTypedDomainTypeDefinition(string typedDomainTypeName, ApplicationTaxonomy taxonomy) => taxonomy.TypedDomainDefinitions
                .FirstOrDefault(tdd => tdd.TypeName == typedDomainTypeName);

        public TaxonomyNodeSlim GetDataTagHierarchy(IRatDocument document, bool refreshData)
        {
            _logger.Debug("GetDataTagHierarchy(RatDocument) entered.");

            var dataService = _container.Resolve<IDataService>();
            var returnValue = new TaxonomyNodeSlim();

            foreach (var dataAdaptor in dataService.GetAvailableAdaptors(document))
            {
                if (dataService.GetAdaptor(dataAdaptor.TypeName) is IDataTagProvider dataTagAdaptor)
                {
                    // Retrieve taxonomy nodes
                    foreach (var taxonomyNode in dataTagAdaptor.GetDataTagRootNode(document, refreshData))
                    {
                        // Look for a copy of the node in the tree    
                        if (!returnValue.Children.Any(child => child.DisplayLabel == taxonomyNode.DisplayLabel))
                        {
                            returnValue.Children.Add(taxonomyNode);
                        }
                        else
                        {
                            // DefaultIfEmpty(null).Single() throws if two root nodes share a
                            // label. The Any check above guarantees at least one match.
                            var equivNode = returnValue.Children.Where(child => child.DisplayLabel == taxonomyNode.DisplayLabel).DefaultIfEmpty(null).Single();

                            if (equivNode != null)
                            {
                                // Nodes from several adaptors that share a root label are merged
                                // one level down. The grandchildren of matching second-level nodes
                                // are appended. Second-level nodes with no matching label are
                                // dropped.
                                foreach (var connection in taxonomyNode.Children)
                                {
                                    var conChild = equivNode.Children.Where(conn => conn.DisplayLabel == connection.DisplayLabel).DefaultIfEmpty(null).Single();
                                    if(conChild != null)
                                    {
                                        foreach(var child in connection.Children)
                                        {
                                            conChild.Children.Add(child);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            _logger.Debug("GetDataTagHierarchy(RatDocument) exited.");
            return returnValue;
        }

        public string GetDataTagTypeIcon(IRatDocument document, string typeName)
        {
            Ensure.That(document, nameof(document)).IsNotNull();
            Ensure.That(typeName, nameof(typeName)).IsNotNullOrWhiteSpace();

            var dataTagProvider = TryGetDataTagProvider(document, typeName);

            return dataTagProvider?.GetTypeIcon(typeName) ?? string.Empty;
        }

        public bool IsDataTagType(IRatDocument document, string taxonomyNodeTypeName)
        {
            Ensure.That(document, nameof(document)).IsNotNull();

            var dataAdaptorInfo = TryGetDataAdaptorInfo(document, taxonomyNodeTypeName);

            return dataAdaptorInfo != null;
        }

        public string GetDataTagActualType(IRatDocument document, IGenericDataObject dataObject, string taxonomyNodeTypeName)
        {
            Ensure.That(document, nameof(document)).IsNotNull();

            var dataTagProvider = TryGetDataTagProvider(document, taxonomyNodeTypeName);

            return dataTagProvider?.GetActualTypeName(dataObject, taxonomyNodeTypeName) ?? string.Empty;
        }

        public IGenericDataObject GetDataTagDataObject(string type, string text, NumericTypeEnum numericType, IRatDocument document, TaggingContext taggingContext, ITagAnchor tagAnchor, bool updateValue)
        {
            var dataTagProvider = TryGetDataTagProvider(document, type);

            return dataTagProvider?.GetDataTagDataObject(type, text, document, taggingContext, tagAnchor, updateValue);
        }
        public string TryGetXbrlType(IRatDocument document, IGenericDataObject dataObject, string dataTagType)
        {
            var dataTagProvider = TryGetDataTagProvider(document, dataTagType);

            return dataTagProvider?.GetActualTypeName(dataObject, dataTagType);
        }

        public BalanceType GetBalanceForTag(IRatDocument document, IXbrlTag tag)
        {
            var dataObject = document.TagAnchors.Items.FirstOrDefault(dataObj => dataObj.Tags.Contains(tag.Id))?.Data;
            return GetBalanceForTag(dataObject, tag);
        }

        public BalanceType GetBalanceForTag(IGenericDataObject dataObjectValue, IXbrlTag tag)
        {
            // An untagged value, or a tag from a taxonomy that is not cached, has no balance.
            if (dataObjectValue == null || _loadedTaxonomies.Keys.All(k => k.UniqueId != tag.TaxonomyId))
            {
                return BalanceType.NotApplicable;
            }
            else
            {
                var isValueNegative = IsValueNegative(dataObjectValue, tag);
                // A negative value flips the element's declared balance, so debit becomes credit
                // and credit becomes debit. Elements without a balance give None.
                return GetTaxonomy(tag.TaxonomyId)
                        .TryGetFirstTaxonomyNodeByElementName(tag.ElementName)
                        ?.Balance switch
                {
                    BalanceType.Debit => isValueNegative ? BalanceType.Credit : BalanceType.Debit,
                    BalanceType.Credit => isValueNegative ? BalanceType.Debit : BalanceType.Credit,
                    _ => BalanceType.NotApplicable,
                };
            }
        }

        /// <summary>
        /// When a same-id taxonomy is already cached, its extension taxonomy is reused and its
        /// labels are synchronised to the new one. Otherwise the extension XML is loaded from the
        /// selector's ExtensionPath.
        /// </summary>
        private ExtensionTaxonomy ReloadExtensionTaxonomy(TaxonomySelectorItem taxonomySelector, Option<ApplicationTaxonomy> loadedTaxonomy, ApplicationTaxonomy taxonomyToLoad)
        {
            return loadedTaxonomy.MatchResult(lt =>
            {
                _extensionTaxonomySynchronizationService.SynchronizeLabels(lt.ExtensionTaxonomy, taxonomyToLoad);

                return lt.ExtensionTaxonomy;
            },
            () =>
            {
                var path = taxonomySelector.ExtensionPath;
                var xml = _xmlService.LoadXmlFileAsString(taxonomySelector.AssemblyRef, path);

                return _extensionTaxonomyLoadingService.Load(xml);
            });
        }

        private bool IsValueNegative(IGenericDataObject iDataObject, IXbrlTag tag)
        {
            var isValueNegative = false;
            var dataPoint = iDataObject.Value;

            if (!String.IsNullOrEmpty(dataPoint))
            {
                var validationSvc = _container.Resolve<IValidationService>();
                // The value is resolved through the validation service, with the tag's sign
                // convention, before being compared with zero. Convert.ToDecimal throws on a
                // result that is not numeric.
                var currentValue = Convert.ToDecimal(validationSvc.GetXbrlActualValue(iDataObject, tag.TaxonomyId, tag.UseReversedSignageConvention, true, false));

                if (currentValue < 0M)
                {
                    isValueNegative = true;
                }
            }

            return isValueNegative;
        }

        public bool IsTaxonomyUsed(IRatDocument ratDocument, string taxonomyId)
        {
            // Any cached taxonomy that supports extensions makes every taxonomy count as used.
            if (_loadedTaxonomies.Values.Any(t => t.IsTaxonomyExtensionSupported))
            {
                return true;
            }

            // Used means that a cached type with the given TaxonomyId has a name that appears as a
            // tag anchor's data type.
            var usedTypeNames = ratDocument.TagAnchors.Items.Select(a => a.Data.Type).ToHashSet();
            var types = new List<XbrlCustomType>();

            foreach (var x in _loadedTaxonomies.Values)
            {
                var loadedTaxonomyTypes = x.Types.Where(type => usedTypeNames.Contains(type.TypeName) && type.TaxonomyId == taxonomyId);

                types.AddRange(loadedTaxonomyTypes);
            }

            return types.Count > 0;
        }

        private static HashSet<string> GetCurrentTaxonomyIds(IRatDocument document)
        {
            return new HashSet<string>(document.TaxonomyReferences.GetAllTaxonomies().Select(t => t.UniqueId));
        }

        private static HashSet<string> GetRequiredTaxonomyIds(IRatDocument document)
        {
            // A taxonomy is required when any XBRL tag or typed domain item refers to it.
            return document.XbrlTags.Items.Select(t => t.TaxonomyId).Concat(document.TypedDomainItems.Items.Select(tdi => tdi.TaxonomyId)).ToHashSet();
        }

        private static void RemoveIrrelevantTaxonomies(IRatDocument document, IEnumerable<string> currentTaxonomyIds, IEnumerable<string> requiredTaxonomyIds)
        {
            document.TaxonomyReferences.RemoveRange(currentTaxonomyIds.Except(requiredTaxonomyIds));
        }

        private void AddRequiredTaxonomies(IRatDocument document, IEnumerable<string> currentTaxonomyIds, IEnumerable<string> requiredTaxonomyIds)
        {
            document.TaxonomyReferences.AddRange(requiredTaxonomyIds.Except(currentTaxonomyIds).Select(id => _loadedTaxonomies.Keys.Single(k => k.UniqueId == id)));
        }

        private void EnsureAllTaxonomiesLoaded(IEnumerable<ITaxonomyIdentifier> taxonomies)
        {
            LoadTaxonomies(taxonomies.ToList(), false);
        }

        private IDataTagProvider TryGetDataTagProvider(IRatDocument document, string dataTagType)
        {
            var dataAdaptorInfo = TryGetDataAdaptorInfo(document, dataTagType);
            var dataTagAdaptor = _container.Resolve<IDataService>().GetAdaptor(dataAdaptorInfo?.TypeName) as IDataTagProvider;

            return dataTagAdaptor;
        }

        private DataAdaptorInfo TryGetDataAdaptorInfo(IRatDocument document, string dataTagType)
        {
            var typePrefix = GetDataTagTypePrefix(dataTagType);

            return _container.Resolve<IDataService>().GetAvailableAdaptors(document)
                .FirstOrDefault(adaptor => adaptor.DataTagTypePrefix == typePrefix);
        }

        private static string GetDataTagTypePrefix(string dataTagType)
        {
            // The prefix runs up to and including the first ':', as adaptors declare their data tag
            // type prefixes. For example, "calc:Header" gives "calc:". With no colon, the whole
            // string is the prefix.
            return dataTagType.TakeUntil(c => c == ':').ConvertToString();
        }

        #region Delegates

        private delegate IEnumerable<XbrlCustomType> TypeLoader();

        private delegate TaxonomySelectorItem TaxonomyLoader();

        private delegate IEnumerable<Country> CountryLoader();

        private delegate object TaxonomyAsyncLoader(TaxonomySelectorItem item);

        private delegate object TaxonomyTableEntryAsyncLoader(string assemblyPath, string tableEntryPath, string tableEntryId);

        #endregion
    }
}

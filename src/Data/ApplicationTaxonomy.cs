/*
 * Holds a parsed taxonomy (presentation tree, dimensional definition, custom types and table
 * layouts) and builds lookup caches over it so that nodes, labels, hypercubes, dimensions and
 * domain members can be found by name, role or section. ProcessNameCaches indexes Presentation and
 * Definition once both are set, and its last steps create the element-name, hypercube-role and
 * section caches that most later queries read. While extensions are edited,
 * AddTaxonomyNodeToCaches, UpdateCachesUsingTaxonomyNode and RemoveTaxonomyNodeFromCaches keep a
 * parallel set of extension caches in step, and UpdateSectionIds rekeys the section-indexed ones.
 * Several lookups try the base caches first and fall back to the extension caches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using Common.Collections;
using Common.Constants;
using Common.Enums;
using Common.Extensions;
using SuccincT.Options;
using static MoreLinq.Extensions.DistinctByExtension;
using TaxonomyData;
using TaxonomyData.Extensions;

namespace Data
{
    /// <summary>
    /// Instances are filled through settable properties and SetTypes, then indexed by
    /// ProcessNameCaches; the five caches assigned at the end of that call stay null until it runs,
    /// so the queries and cache updates that read them depend on it having run first.
    /// </summary>
    public sealed class ApplicationTaxonomy
    {
        /// <summary>
        /// Keyed by "dimensionName:memberName" and filled by ProcessDomain with the member's
        /// display label; the first label seen for a key is kept.
        /// </summary>
        private readonly IDictionary<string, string> _dimensionDomainMemberDisplayLabelsByName;
        /// <summary>
        /// Same labels as the by-name map, but keyed by "dimensionId:domainId".
        /// </summary>
        private readonly IDictionary<string, string> _dimensionDomainMemberDisplayLabelsById;
        /// <summary>
        /// Base presentation nodes grouped by element name; one name can map to several nodes
        /// because the same element can appear under several sections.
        /// </summary>
        private readonly IDictionary<string, List<TaxonomyNode>> _taxonomyNodesByElementName;
        /// <summary>
        /// Keyed by GetLabelRole, i.e. "Name-LabelType", so that one element with several label
        /// types is told apart.
        /// </summary>
        private readonly IDictionary<string, List<TaxonomyNode>> _taxonomyNodesByLabelRole;
        /// <summary>
        /// Case-insensitive (see the constructor), so "Total Assets" and "total assets" share one
        /// entry.
        /// </summary>
        private readonly IDictionary<string, List<TaxonomyNode>> _taxonomyNodesByDisplayLabel;
        /// <summary>
        /// Element names grouped by node Type, built from the presentation tree; afterwards only
        /// nodes flagged IsExtension are added to it.
        /// </summary>
        private IDictionary<string, StatisticalCollection<string>> _elementNamesByType;
        /// <summary>
        /// One type name can hold several XbrlCustomType entries; SetTypes fills this map.
        /// </summary>
        private readonly IDictionary<string, List<XbrlCustomType>> _typesByName = new Dictionary<string, List<XbrlCustomType>>();
        /// <summary>
        /// Extension counterpart of the base element-name cache, filled by AddTaxonomyNodeToCaches
        /// with every node passed to it rather than from the presentation tree.
        /// </summary>
        private readonly IDictionary<string, List<TaxonomyNode>> _extensionTaxonomyNodesByElementName = new Dictionary<string, List<TaxonomyNode>>();
        private readonly IDictionary<string, List<TaxonomyNode>> _extensionTaxonomyNodesByLabelRole = new Dictionary<string, List<TaxonomyNode>>();
        /// <summary>
        /// Case-insensitive like the base display-label cache, so both caches match labels the same
        /// way.
        /// </summary>
        private readonly IDictionary<string, List<TaxonomyNode>> _extensionTaxonomyNodesByDisplayLabel = new Dictionary<string, List<TaxonomyNode>>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Only nodes whose IsExtension is set; UpdateCachesUsingTaxonomyNode scans it to rewrite
        /// anchoring references.
        /// </summary>
        private readonly List<TaxonomyNode> _extensionTaxonomyNodes = new List<TaxonomyNode>();
        /// <summary>
        /// Node id (primary item key, or the Id of a node added later) to the hypercubes that apply
        /// to it; callers receive fresh lists, never these ones.
        /// </summary>
        private readonly IDictionary<string, List<HypercubeNode>> _hypercubeCache = new Dictionary<string, List<HypercubeNode>>();
        /// <summary>
        /// Keyed by HypercubeRoleId; the same key is used as a section id by
        /// AddHypercubeBySectionId, TryGetSectionHypercube and GetSectionDomains.
        /// </summary>
        private IDictionary<string, List<HypercubeNode>> _hypercubeNodesByRole;
        /// <summary>
        /// Table hypercube role to primary item key to the hypercubes of that item whose role
        /// contains the table role.
        /// </summary>
        private readonly IDictionary<string, Dictionary<string, List<HypercubeNode>>> _tablesHypercubeCache = new Dictionary<string, Dictionary<string, List<HypercubeNode>>>();
        /// <summary>
        /// Table hypercube role to dimension name to its default member, merged from every matching
        /// role in the definition.
        /// </summary>
        private readonly IDictionary<string, Dictionary<string, string>> _tablesDimensionDefaultByHypercubeRoleCache = new Dictionary<string, Dictionary<string, string>>();
        /// <summary>
        /// Hypercube role or section id to the element names usable there; stays empty for data
        /// point models.
        /// </summary>
        private IDictionary<string, StatisticalCollection<string>> _elementNamesByHypercubeRole;
        private IDictionary<string, StatisticalCollection<string>> _elementNamesBySectionNodeId;
        /// <summary>
        /// Extension dimensions and domains by name; IsUniqueMemberName checks both so that a new
        /// member name clashes with neither.
        /// </summary>
        private IDictionary<string, IDomainMemberNode> _extensionDomainsByName = new Dictionary<string, IDomainMemberNode>();
        private IDictionary<string, IDimensionNode> _extensionDimensionsByName = new Dictionary<string, IDimensionNode>();
        /// <summary>
        /// Section node id to the display labels of every node in that section, used for label
        /// uniqueness checks.
        /// </summary>
        private IDictionary<string, StatisticalCollection<string>> _displayLabelsBySectionNodeId;

        /// <summary>
        /// Shared empty result for GetTypesByName, so unknown names cost no allocation.
        /// </summary>
        private static readonly IReadOnlyCollection<XbrlCustomType> NoTypes = new List<XbrlCustomType>();

        public ICollection<IVariableScaleDefinition> VariableScales { get; } = new List<IVariableScaleDefinition>();

        public ICollection<Precision> Precisions { get; } = new List<Precision>();

        /// <summary>
        /// Gives the list properties empty defaults and English as the language; Presentation,
        /// Definition, ExtensionTaxonomy, TypedDimensions, the validation rule lists and
        /// UsedSchemaLocationsByPrefix remain null until set by the caller.
        /// </summary>
        public ApplicationTaxonomy()
        {
            Schemes = new List<EntityScheme>();
            Types = new List<XbrlCustomType>();
            AutomaticIncludes = new List<AutomaticInclude>();
            XmlNamespaces = new List<NamespaceReference>();
            TypedDomainDefinitions = new List<XbrlTypedDomainTypeDefinition>();
            Languages = new List<string>();
            Language = "en";
            TableDefinitions = new List<TableLayoutDefinition>();
            DefaultCellCodeSchema = CellCodeSchema.EBA;
            TableGroupInfo = new Dictionary<string, TableGroupInfo>();
            _dimensionDomainMemberDisplayLabelsByName = new Dictionary<string, string>();
            _dimensionDomainMemberDisplayLabelsById = new Dictionary<string, string>();
            _taxonomyNodesByElementName = new Dictionary<string, List<TaxonomyNode>>();
            _taxonomyNodesByLabelRole = new Dictionary<string, List<TaxonomyNode>>();
            // Case-insensitive comparer, matching the extension display-label cache.
            _taxonomyNodesByDisplayLabel = new Dictionary<string, List<TaxonomyNode>>(StringComparer.OrdinalIgnoreCase);
            DimensionDefaultMembers = new List<DimensionDefaultMember>();
        }

        public string TaxonomyGroupName { get; set; }
        public string TaxonomyGroupId { get; set; }
        public bool IsEsefBasedTaxonomy { get; set; }

        public bool IsTaxonomyExtensionSupported { get; set; }
        public string UniqueId { get; set; }
        public string AuthorityId { get; set; }
        public string DisplayName { get; set; }
        public string Label { get; set; }

        public TaxonomyNode Presentation { get; set; }

        /// <summary>
        /// Gets section nodes from the taxonomy's Presentation tree.
        /// Section trees are organized in structure: Presentation -> PresentationRoot -> SectionNodes.
        /// </summary>
        /// <remarks>
        /// This property is about getting the default Presentation tree from XBRL parsing.
        /// The objects in the tree ("root objects") are those created when parsing XBRL: references to those are saved
        /// in the MetaData (in Orphaned hierarchies, Dimensions, etc).
        /// In contrast, all the other tree structures in the app are filled in from database (RefreshTaxonomy)!
        /// The root objects could therefore have been orphaned by e.g. label managers selecting sections/tables from the database list,
        /// which creates new root nodes!
        /// Because of this the section tree structures in data structures under section node (PresentationNode, as well as
        /// AspectNodes, EnumMembers and EntriesMembers for open tables) are pretty unreliable and should be considered more or
        /// less partial only!
        /// </remarks>
        public IReadOnlyCollection<TaxonomyNode> SectionNodes => Presentation.Children.Single().Children;

        /// <summary>
        /// Keeps section nodes whose code is not among the extension's core section codes; when
        /// ExtensionTaxonomy or its CoreSectionCodes is null the null-conditional yields null, "!=
        /// true" holds, and every section node is kept.
        /// </summary>
        public IReadOnlyCollection<TaxonomyNode> NonMappedSectionNodes => SectionNodes
            .Where(n => ExtensionTaxonomy?.CoreSectionCodes?.Contains(n.GetSectionCode()) != true)
            .ToReadOnly();

        public ExtensionTaxonomy ExtensionTaxonomy { get; set; }

        /// <summary>
        /// Falls back to an empty collection when there is no extension taxonomy or it has no
        /// presentation node.
        /// </summary>
        public IReadOnlyCollection<TaxonomyNode> ExtensionSectionNodes => ExtensionTaxonomy?.PresentationNode?.Children ??
                                                                          CollectionEx.Empty<TaxonomyNode>();

        public DimensionalDefinition Definition { get; set; }

        public string SchemaReference { get; set; }

        public string SchemaName { get; set; }

        public List<EntityScheme> Schemes { get; set; }

        /// <summary>
        /// Private setter: Types only changes through SetTypes, which fills the by-name index at
        /// the same time.
        /// </summary>
        public IReadOnlyList<XbrlCustomType> Types { get; private set; }

        public List<AutomaticInclude> AutomaticIncludes { get; set; }

        public List<NamespaceReference> XmlNamespaces { get; set; }

        public string Language { get; set; }

        public List<XbrlTypedDomainTypeDefinition> TypedDomainDefinitions { get; set; }

        public List<TypedDimensionNode> TypedDimensions { get; set; }

        public List<IAuthorityValidationRule> ValidationRules { get; set; }
        public List<IDpmValidationRule> DpmValidationRules { get; set; }
        public bool HasFormulaLinkbaseValidation { get; set; }

        public List<String> Languages { get; set; }

        public ICollection<DimensionDefaultMember> DimensionDefaultMembers { get; }

        public bool IsDataPointModel { get; set; }

        public List<TableLayoutDefinition> TableDefinitions { get; }

        public CellCodeSchema DefaultCellCodeSchema { get; set; }

        public Dictionary<string, TableGroupInfo> TableGroupInfo { get; set; }

        /// <summary>
        /// Namespace prefix dictionary of used schema locations:
        ///   Key: The namespace prefix which uses the schema location.
        ///   Value: The schema location which the key uses.
        /// </summary>
        public Dictionary<string, string> UsedSchemaLocationsByPrefix { get; set; }

        public string EntryPointId { get; set; }

        public string CustomXbrlName { get; set; }

        public int ParsingVersion { get; set; }

        /// <summary>
        /// Materializes the input into Types and appends each type to the by-name index; two types
        /// sharing a TypeName end up in one list of two, in input order.
        /// </summary>
        public void SetTypes(IEnumerable<XbrlCustomType> consolidatedTypes)
        {
            // ToList enumerates the input once, so the loop below and the Types property work on
            // the same items.
            Types = consolidatedTypes.ToList();
            foreach (var type in Types)
            {
                if (_typesByName.ContainsKey(type.TypeName))
                {
                    _typesByName[type.TypeName].Add(type);
                }
                else
                {
                    _typesByName.Add(type.TypeName, new List<XbrlCustomType> { type });
                }
            }
        }

        /// <summary>
        /// Returns every type registered under the name, or the shared empty NoTypes when the name
        /// is unknown.
        /// </summary>
        public IReadOnlyCollection<XbrlCustomType> GetTypesByName(string typeName)
        {
            return _typesByName.TryGetValue(typeName) ?? NoTypes;
        }

        /// <summary>
        /// Tries to return the first TaxonomyNode matching the element name.
        /// First matches in non-extension nodes. If there are none, proceeds to find first matching node in in extension taxonomy nodes.
        /// Caution! All metric nodes do not have all the data. Only the ones that are in Hyper cube. So be careful when using the return values of this one.
        /// So only when CueLabelRole property is not expected - use this method instead of GetTaxonomyNodesByElementName.
        /// </summary>
        public TaxonomyNode TryGetFirstTaxonomyNodeByElementName(string elementName)
        {
            // The base cache wins whenever it has a node for the name; the extension cache is
            // consulted only otherwise, and null results when neither has one.
            return GetTaxonomyNodesByElementName(elementName).FirstOrDefault() ??
                   GetExtensionTaxonomyNodesByElementName(elementName).FirstOrDefault();
        }

        /// <summary>
        /// Returns all nodes that belongs to an element, including the nodes that are not mapped in the presentation tree (not in Hyper Cube).
        /// If CueLabelRole property is expected - better use  TryGetTaxonomyNodeByElementName instead because it has different nodes mapped.
        /// </summary>
        public IEnumerable<TaxonomyNode> GetTaxonomyNodesByElementName(string elementName) =>
            _taxonomyNodesByElementName.TryGetValue(elementName) ?? Enumerable.Empty<TaxonomyNode>();

        /// <summary>
        /// Reads only the extension cache; an unknown name gives an empty sequence rather than
        /// null.
        /// </summary>
        public IEnumerable<TaxonomyNode> GetExtensionTaxonomyNodesByElementName(string elementName) =>
            _extensionTaxonomyNodesByElementName.TryGetValue(elementName) ?? Enumerable.Empty<TaxonomyNode>();

        /// <summary>
        /// Exposes the live extension node list, so it reflects later adds and removals.
        /// </summary>
        public IReadOnlyCollection<TaxonomyNode> ExtensionTaxonomyNodes => _extensionTaxonomyNodes;

        /// <summary>
        /// Returns an empty string when no node matches; see TryGetTaxonomyNodeByElementNameAndRole
        /// for the lookup order.
        /// </summary>
        public string GetLabelByElementNameAndRole(string elementName, string labelRole, string sectionNodeId)
        {
            return TryGetTaxonomyNodeByElementNameAndRole(elementName, labelRole, sectionNodeId)?.DisplayLabel ?? string.Empty;
        }

        /// <summary>
        /// Tries to return a standard label of a given node.
        /// If there is no standard label, it returns the default label.
        /// If there is neither standard nor default label, it returns String.Empty.
        /// </summary>
        public string GetStandardLabelOrDefaultByElementNameAndRole(string elementName, string labelRole, string sectionNodeId)
        {
            var node = TryGetTaxonomyNodeByElementNameAndRole(elementName, labelRole, sectionNodeId);
            // A whitespace-only StandardLabel counts as missing, so the display label is used in
            // that case as well.
            return !string.IsNullOrWhiteSpace(node?.StandardLabel)
                ? node.StandardLabel
                : node?.DisplayLabel ?? string.Empty;
        }

        /// <summary>
        /// Uses only the first node found for the name, base cache before extension cache; an
        /// unknown name gives an empty list.
        /// </summary>
        public IReadOnlyList<EnumMember> GetEnumMembersByElementName(string elementName)
        {
            // The second TryGetValue runs only when the first misses, because && short-circuits,
            // so nodes ends up holding whichever cache matched.
            if (!_taxonomyNodesByElementName.TryGetValue(elementName, out var nodes) &&
                !_extensionTaxonomyNodesByElementName.TryGetValue(elementName, out nodes))
            {
                return CollectionEx.Empty<EnumMember>();
            }

            return nodes.First().EnumMembers;
        }

        /// <summary>
        /// Builds a new EnumMember from the first matching node's display label and the element
        /// name; returns null when no node exists or its label is null or empty.
        /// </summary>
        public EnumMember TryGetEnumMemberLabelByElementName(string elementName)
        {
            if (!_taxonomyNodesByElementName.TryGetValue(elementName, out var nodes) &&
                !_extensionTaxonomyNodesByElementName.TryGetValue(elementName, out nodes))
            {
                return null;
            }

            var label = nodes.First().DisplayLabel;
            return string.IsNullOrEmpty(label) ? null : new EnumMember(label, elementName);
        }

        public string GetDomainMemberNodeDisplayLabelByName(ExplicitDomainMemberReference domainMemberReference)
        {
            // Looks up the cached label under "Dimension:Member"; without one, falls back to the
            // text after the last colon of the member, so a member "p:Item" with no cached label
            // yields "Item".
            return _dimensionDomainMemberDisplayLabelsByName.TryGetValue($"{domainMemberReference.Dimension}:{domainMemberReference.Member}", out var displayLabel) ?
                displayLabel :
                    domainMemberReference.Member.Split(':').Last();
        }

        /// <summary>
        /// Walks Definition's hypercubes in order, takes the first dimension named dimensionName in
        /// each, and searches each of its domain trees by Id; the walk stops at the first hypercube
        /// that produces a match, and null is returned when none does.
        /// </summary>
        public IDomainMemberNode GetDomainMemberNodeById(string dimensionName, string domainId)
        {
            IDomainMemberNode result = null;
            foreach (var hypercube in Definition.Hypercubes.Values)
            {
                // The break sits at the top of the loop, so the search ends at the start of the
                // iteration after the match was found.
                if (result != null)
                {
                    break;
                }

                var dimension =
                    hypercube.Dimensions.Where(dim => dim.Name == dimensionName).FirstOrDefault();
                if (dimension != null)
                {
                    foreach (var domain in dimension.Domains)
                    {
                        var target = FindDomainMemberById(domainId, domain);
                        if (target != null)
                        {
                            result = target;
                            break;
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Gets dimension from Hypercubes
        /// </summary>
        public IDimensionNode GetDimensionNodeByElementName(string elementName)
        {
            // Flattens the dimensions of every hypercube and returns the first whose Name matches;
            // DefaultIfEmpty(null) makes First yield null instead of throwing when no dimension
            // matches.
            return Definition.Hypercubes.Values.SelectMany(hc => hc.Dimensions, (hc, dim) => new
                                            {
                                                hc,
                                                dim
                                            })
                                           .Where(a => a.dim.Name == elementName)
                                           .Select(a => a.dim)
                                           .DefaultIfEmpty(null)
                                           .First();
        }
        /// <summary>
        /// Two-level lookup in the table defaults cache built by ProcessNameCaches; an unknown role
        /// or dimension gives String.Empty.
        /// </summary>
        public string GetDimensionDefaultByTableHypercubeRole(string hypercubeRole, string dimensionName)
        {
            string result = String.Empty;
            if (_tablesDimensionDefaultByHypercubeRoleCache.ContainsKey(hypercubeRole))
            {
                var dimensionDefaultByHypercubeRole = _tablesDimensionDefaultByHypercubeRoleCache[hypercubeRole];
                if (dimensionDefaultByHypercubeRole.ContainsKey(dimensionName))
                {
                    result = dimensionDefaultByHypercubeRole[dimensionName];
                }
            }

            return result;
        }

        /// <summary>
        /// Meant to run once, after Presentation and Definition are assigned: the primary item and
        /// table caches are filled with Dictionary.Add, so a second call throws ArgumentException
        /// on keys already present.
        /// </summary>
        public void ProcessNameCaches()
        {
            // Ensure that getting nodes by element name will never break!
            // Files including only Definition node might include also hypercubes with Primary items, so parsing hypercubes cache first
            if (Definition != null && Definition.Hypercubes != null)
            {
                // Save domain cache
                foreach (var hypercube in Definition.Hypercubes.Values)
                {
                    foreach (var dimension in hypercube.Dimensions)
                    {
                        foreach (var domain in dimension.Domains)
                        {
                            // ProcessDomain recurses through the whole domain tree, so nested
                            // members get labels too.
                            ProcessDomain(dimension, domain);
                        }
                    }
                }
            }

            // Save TaxonomyNodes by name cache
            ProcessTaxonomyNodeForNameCache(Presentation);

            // PrimaryItem to Hypercube cache
            ProcessPrimaryItemToHypercubeCache();

            // tables PrimaryItem to Hypercube cache
            ProcessTablesPrimaryItemToHypercubeCache();

            // tables Hypercube Role to Dimension Default cache
            ProcessTablesHypercubeRoleToDimensionDefaultCache();

            // These caches are built from the base trees only; later extension nodes reach them
            // through AddTaxonomyNodeToCaches.
            _elementNamesByType = CreateElementNamesByType();
            _hypercubeNodesByRole = CreateHypercubeNodesByRole();
            _elementNamesByHypercubeRole = CreateElementNamesByHypercubeRole();
            // For data point models both section caches come back empty, so the uniqueness checks
            // treat every name and label as unique.
            _elementNamesBySectionNodeId = CreateCacheBySectionNodeIdIfNeeded(n => n.Name);
            _displayLabelsBySectionNodeId = CreateCacheBySectionNodeIdIfNeeded(n => n.DisplayLabel);
        }

        /// <summary>
        /// Returns the collected names for the type, or an empty collection when the type is
        /// unknown.
        /// </summary>
        public IReadOnlyCollection<string> GetElementNamesByType(string type) =>
            (IReadOnlyCollection<string>)_elementNamesByType.TryGetValue(type)?.Values ?? CollectionEx.Empty<string>();
        /// <summary>
        /// Only the child axis is supported. Returns the names of the direct children of the first
        /// member named memberName found in the dimension's domain trees, or an empty sequence when
        /// no such member exists.
        /// </summary>
        public IEnumerable<string> GetDomainMemberNames(string hypercubeRole, string dimensionName, string memberName, XPathAxis axis)
        {
            if (axis != XPathAxis.Child)
            {
                throw new ArgumentOutOfRangeException($"Unsupported '{axis}' XPath axis");
            }

            // When an extension taxonomy is present FindDimensionNode ignores hypercubeRole and
            // searches the extension definition instead.
            var dimensionNode = FindDimensionNode(hypercubeRole, dimensionName);
            return GetChildMemberNames(dimensionNode.Domains, memberName);
        }

        /// <summary>
        /// Unknown roles give a new empty set, so callers may modify the result without touching
        /// the cache.
        /// </summary>
        public ISet<string> GetElementNamesByHypercubeRole(string hypercubeRole) =>
            _elementNamesByHypercubeRole.TryGetValue(hypercubeRole)?.Values ?? new HashSet<string>();

        /// <summary>
        /// An element is unique when no section's name collection contains it.
        /// </summary>
        public bool IsElementNameUnique(string elementName)
        {
            return !_elementNamesBySectionNodeId.Any(p => p.Value.Values.Contains(elementName));
        }

        public bool IsDisplayLabelUnique(string displayLabel)
        {
            return !_displayLabelsBySectionNodeId.Any(p => p.Value.Values.Contains(displayLabel));
        }

        public bool IsElementNameUniqueInSection(string sectionNodeId, string elementName)
        {
            // For an unknown section the null-conditional gives null, so "!= true" reports the
            // name as unique.
            var result = _elementNamesBySectionNodeId.TryGetValue(sectionNodeId)?.Values.Contains(elementName);
            return result != true;
        }

        public bool IsDisplayLabelUniqueInSection(string sectionNodeId, string displayName)
        {
            var result = _displayLabelsBySectionNodeId.TryGetValue(sectionNodeId)?.Values.Contains(displayName);
            return result != true;
        }

        public IEnumerable<TaxonomyNode> GetMonetaryTagsDistinctByElementNameExcludingSection(string sectionIdToExclude)
        {
            // Takes names from every section except the excluded one; Except also drops
            // duplicates, so a name found in three other sections is looked up once. The indexer
            // throws KeyNotFoundException when the excluded section id is not cached.
            return _elementNamesBySectionNodeId.SelectMany(p => p.Value.Values)
                .Except(_elementNamesBySectionNodeId[sectionIdToExclude].Values)
                .SelectMany(GetTaxonomyNodesByElementName)
                .Where(n => XbrliItemTypeNames.IsMonetaryBased(n.Type))
                .DistinctBy(n => n.Name);
        }

        /// <summary>
        /// Returns non mapped taxonomy nodes.
        /// </summary>
        public IReadOnlyCollection<TaxonomyNode> GetNonMappedTaxonomyNodes()
        {
            // Maps each non-mapped section to the display labels in its cache, then back to nodes
            // by label; a section id missing from the label cache makes the indexer throw
            // KeyNotFoundException.
            return NonMappedSectionNodes
                .SelectMany(n => _displayLabelsBySectionNodeId[n.GetSectionNode().Id].Values)
                .SelectMany(GetTaxonomyNodesByDisplayLabel)
                .ToReadOnly();
        }

        public IEnumerable<TaxonomyNode> GetAllMonetaryTags()
        {
            // Covers base presentation nodes only, with no de-duplication across sections.
            return _taxonomyNodesByElementName.SelectMany(p => p.Value).Where(n => XbrliItemTypeNames.IsMonetaryBased(n.Type));
        }

        public TaxonomyNode GetSectionNodeById(string sectionNodeId)
        {
            // First throws InvalidOperationException when no section node has the id; the same
            // holds for the code lookups below.
            return SectionNodes.First(tn =>tn.GetSectionNode().Id == sectionNodeId );
        }

        public TaxonomyNode GetSectionNodeByCode(string sectionCode)
        {
            return SectionNodes.First(tn => tn.GetSectionCode() == sectionCode);
        }

        public TaxonomyNode GetExtensionSectionNodeByCode(string sectionCode)
        {
            return ExtensionSectionNodes.First(tn => tn.GetSectionCode() == sectionCode);
        }

        /// <summary>
        /// Does nothing when extensions are unsupported or the extension taxonomy is already
        /// initialized; when they are supported, ExtensionTaxonomy must already be set.
        /// </summary>
        public void InitializeExtensionTaxonomyIfNeeded(IAuthorSettings authorSettings, bool hasLegacyExtensionNamespaceIssue)
        {
            if (!IsTaxonomyExtensionSupported || this.ExtensionTaxonomy.IsInitialized)
            {
                return;
            }

            this.ExtensionTaxonomy.Initialize(this, authorSettings, hasLegacyExtensionNamespaceIssue);
        }

        /// <summary>
        /// Registers a hypercube under a section id, creating the list on first use; a hypercube
        /// already in the list is skipped, otherwise its dimensions and all their domains are
        /// registered in the extension name caches.
        /// </summary>
        public void AddHypercubeBySectionId(HypercubeNode hypercube, string sectionId)
        {
            if (!_hypercubeNodesByRole.TryGetValue(sectionId, out var hypercubes))
            {
                _hypercubeNodesByRole.Add(sectionId, hypercubes = new List<HypercubeNode>());
            }

            if (hypercubes.Contains(hypercube))
            {
                return;
            }

            hypercubes.Add(hypercube);
            foreach (var dim in hypercube.Dimensions)
            {
                AddExtensionDimension(dim);
                foreach (var domain in dim.GetAllDimensionDomains())
                {
                    AddExtensionDomain(domain);
                }
            }
        }

        /// <summary>
        /// The first dimension registered under a name is kept; later ones with the same name are
        /// ignored.
        /// </summary>
        public void AddExtensionDimension(IDimensionNode dimension)
        {
            if (_extensionDimensionsByName.ContainsKey(dimension.Name))
            {
                return;
            }
            _extensionDimensionsByName.Add(dimension.Name, dimension);
        }

        public void RemoveExtensionDimension(IDimensionNode dimension)
        {
            _extensionDimensionsByName.Remove(dimension.Name);
        }

        /// <summary>
        /// The first domain registered under a name is kept; later ones with the same name are
        /// ignored.
        /// </summary>
        public void AddExtensionDomain(IDomainMemberNode domain)
        {
            if (_extensionDomainsByName.ContainsKey(domain.Name))
            {
                return;
            }
            _extensionDomainsByName.Add(domain.Name, domain);
        }

        public void RemoveExtensionDomain(IDomainMemberNode domain)
        {
            _extensionDomainsByName.Remove(domain.Name);
        }

        /// <summary>
        /// Moves the cache entry from oldName to the node's current name. Any node that is not a
        /// dimension is cast to IDomainMemberNode, and Add throws when the new name is already
        /// registered.
        /// </summary>
        public void UpdateDefinitionNodeCachesByName(string oldName, DefinitionNode definitionNode)
        {
            if (definitionNode is IDimensionNode dimension)
            {
                _extensionDimensionsByName.Remove(oldName);
                _extensionDimensionsByName.Add(definitionNode.Name, dimension);
            }
            else
            {
                _extensionDomainsByName.Remove(oldName);
                _extensionDomainsByName.Add(definitionNode.Name, (IDomainMemberNode)definitionNode);
            }
        }

        public bool IsUniqueMemberName(string name)
        {
            // Null or blank names are never unique, and a name taken by either an extension
            // dimension or an extension domain is rejected.
            return !string.IsNullOrWhiteSpace(name) &&
                   !_extensionDimensionsByName.ContainsKey(name) &&
                   !_extensionDomainsByName.ContainsKey(name);
        }

        public IDimensionNode GetExtensionDimensionById(string dimensionId)
        {
            // Turns an id into a prefixed name by replacing its first underscore, e.g. "p_Axis"
            // becomes "p:Axis"; the indexer throws KeyNotFoundException when no dimension has that
            // name.
            string dimensionIdWithNs = dimensionId.ReplaceFirstOccurrence("_", ":");
            return _extensionDimensionsByName[dimensionIdWithNs];
        }

        public IDimensionNode GetExtensionDimensionByName(string dimensionName)
        {
            return _extensionDimensionsByName[dimensionName];
        }

        /// <summary>
        /// For each old-to-new pair, moves the existing value in the four section-keyed caches to
        /// the new key unchanged; Add throws when the new id is already a key, so the new ids must
        /// not collide with existing ones.
        /// </summary>
        public void UpdateSectionIds(IDictionary<string, string> newSectionIdsByOld)
        {
            foreach (var (oldId, newId) in newSectionIdsByOld)
            {
                if (_hypercubeNodesByRole.TryGetValue(oldId, out var hypercubeNode))
                {
                    _hypercubeNodesByRole.Remove(oldId);
                    _hypercubeNodesByRole.Add(newId, hypercubeNode);
                }

                // Element names by hypercube role
                if (_elementNamesByHypercubeRole.TryGetValue(oldId, out var elementNames))
                {
                    _elementNamesByHypercubeRole.Remove(oldId);
                    _elementNamesByHypercubeRole.Add(newId, elementNames);
                }

                if (_elementNamesBySectionNodeId.TryGetValue(oldId, out var elName))
                {
                    _elementNamesBySectionNodeId.Remove(oldId);
                    _elementNamesBySectionNodeId.Add(newId, elName);
                }

                // Display labels by section node
                if (_displayLabelsBySectionNodeId.TryGetValue(oldId, out var displayNames))
                {
                    _displayLabelsBySectionNodeId.Remove(oldId);
                    _displayLabelsBySectionNodeId.Add(newId, displayNames);
                }
            }
        }

        /// <summary>
        /// Indexes one node in the extension caches and the section caches; every node passed in is
        /// indexed there, while the extension node list and the type cache only receive nodes
        /// flagged IsExtension.
        /// </summary>
        public void AddTaxonomyNodeToCaches(TaxonomyNode taxonomyNode)
        {
            // When the node's section has hypercubes, the node's entry becomes their union with
            // any hypercubes it already had, section hypercubes first.
            if (_hypercubeNodesByRole.TryGetValue(taxonomyNode.GetSectionNode().Id, out var hcNodes))
            {
                _hypercubeCache[taxonomyNode.Id] = _hypercubeCache.TryGetValue(taxonomyNode.Id, out var current)
                    ? hcNodes.Concat(current).Distinct().ToList()
                    : hcNodes.ToList();
            }

            _extensionTaxonomyNodesByElementName.AddToCache(taxonomyNode.Name, taxonomyNode);

            _extensionTaxonomyNodesByLabelRole.AddToCache(GetLabelRole(taxonomyNode), taxonomyNode);

            _extensionTaxonomyNodesByDisplayLabel.AddToCache(taxonomyNode.DisplayLabel, taxonomyNode);

            var sectionNodeId = taxonomyNode.GetSectionNode().Id;
            // The section id serves as the hypercube role key, in line with how the role cache is
            // built from presentation sections.
            _elementNamesByHypercubeRole.AddToCache(sectionNodeId, taxonomyNode.Name);

            // "_sectionNodeId" cache is mainly used in ESEF, where section tree is dynamic.
            // When a new table is added (in Presentation extension file), sectionNodeId would be a taxonomy presentation tree role
            // that doesn't exist in _elementNamesBySectionNodeId cache, hence we create one cache if needed using Add method.
            _elementNamesBySectionNodeId.AddToCache(sectionNodeId, taxonomyNode.Name, StringComparer.OrdinalIgnoreCase);
            _displayLabelsBySectionNodeId.AddToCache(sectionNodeId, taxonomyNode.DisplayLabel, StringComparer.OrdinalIgnoreCase);

            // Non-extension nodes stop here, so they stay out of the extension list and the type
            // cache.
            if (!(taxonomyNode.IsExtension))
            {
                return;
            }
            _extensionTaxonomyNodes.Add(taxonomyNode);
            _elementNamesByType.AddToCache(taxonomyNode.Type, taxonomyNode.Name);
        }

        /// <summary>
        /// Updates all caches with a new instance of TaxonomyNode.
        /// This is needed when we update node's parent outside of TreeViewModel context.
        /// Especially for those presented with DimensionEditorViewOnly UI.
        /// </summary>
        /// <param name="oldNode">The old taxonomy node.</param>
        /// <param name="newNode">The new taxonomy node.</param>
        public void UpdateCachesUsingTaxonomyNode(TaxonomyNode oldNode, TaxonomyNode newNode)
        {
            // When both nodes are extensions, other extension nodes that anchor to the old name
            // are pointed at the new name before the list entry is swapped.
            if (oldNode.IsExtension && newNode.IsExtension)
            {
                // Match returns true only when the optional wider anchor has a value, giving it as
                // targetName.
                foreach (var n in _extensionTaxonomyNodes.Where(x => x.WiderAnchoringTagName.Match(out var targetName) && targetName == oldNode.Name))
                {
                    n.WiderAnchoringTagName = newNode.Name;
                }
                foreach (var n in _extensionTaxonomyNodes.Where(x => x.NarrowerAnchoringTagNames.Match(out var targetNames) && targetNames.Contains(oldNode.Name)))
                {
                    // Edits the anchor name collection in place, so the node keeps the same
                    // collection object.
                    n.NarrowerAnchoringTagNames.Value.Remove(oldNode.Name);
                    n.NarrowerAnchoringTagNames.Value.Add(newNode.Name);
                }

                _extensionTaxonomyNodes.Remove(oldNode);
                _extensionTaxonomyNodes.Add(newNode);
            }
            // Each cache moves the entry from the old node's key to the new node's key, which may
            // differ when the name, label type, display label, type or section changed.
            _extensionTaxonomyNodesByElementName.UpdateCache(oldNode.Name, oldNode, newNode.Name, newNode);

            _extensionTaxonomyNodesByLabelRole.UpdateCache(GetLabelRole(oldNode), oldNode, GetLabelRole(newNode), newNode);

            _extensionTaxonomyNodesByDisplayLabel.UpdateCache(oldNode.DisplayLabel, oldNode, newNode.DisplayLabel, newNode);
            _elementNamesByType.UpdateCache(oldNode.Type, oldNode.Name, newNode.Type, newNode.Name);
            var oldNodeSecNodeId = oldNode.GetSectionNode().Id;
            var newNodeSecNodeId = newNode.GetSectionNode().Id;
            _elementNamesByHypercubeRole.UpdateCache(oldNodeSecNodeId, oldNode.Name, newNodeSecNodeId, newNode.Name);
            _elementNamesBySectionNodeId.UpdateCache(oldNodeSecNodeId, oldNode.Name, newNodeSecNodeId, newNode.Name, StringComparer.OrdinalIgnoreCase);
            _displayLabelsBySectionNodeId.UpdateCache(oldNodeSecNodeId, oldNode.DisplayLabel, newNodeSecNodeId, newNode.DisplayLabel, StringComparer.OrdinalIgnoreCase);

            // The hypercube list follows the node to its new Id; a node with no cached hypercubes
            // needs nothing more.
            if (!_hypercubeCache.TryGetValue(oldNode.Id, out var hypercubes))
            {
                return;
            }

            _hypercubeCache.Remove(oldNode.Id);
            _hypercubeCache[newNode.Id] = hypercubes;
        }

        /// <summary>
        /// Undoes AddTaxonomyNodeToCaches for one node across the extension, type, hypercube and
        /// section caches.
        /// </summary>
        public void RemoveTaxonomyNodeFromCaches(TaxonomyNode taxonomyNode)
        {
            if (taxonomyNode.IsExtension)
            {
                _extensionTaxonomyNodes.Remove(taxonomyNode);
            }
            _extensionTaxonomyNodesByElementName.RemoveFromCache(taxonomyNode.Name, taxonomyNode);
            _extensionTaxonomyNodesByLabelRole.RemoveFromCache(GetLabelRole((taxonomyNode)), taxonomyNode);
            _extensionTaxonomyNodesByDisplayLabel.RemoveFromCache(taxonomyNode.DisplayLabel, taxonomyNode);
            _elementNamesByType.RemoveFromCache(taxonomyNode.Type, taxonomyNode.Name);
            var sectionNodeId = taxonomyNode.GetSectionNode().Id;
            if (_hypercubeNodesByRole.TryGetValue(sectionNodeId, out var hcNodes))
            {
                // Runs after the node has left the element-name cache, so the remaining nodes are
                // others with the same name; the section's hypercubes are removed from this node's
                // entry only when none of them lies in the same section.
                if (!_extensionTaxonomyNodesByElementName.TryGetValue(taxonomyNode.Name, out var nodes) ||
                    nodes.All(n => n.GetSectionNode().Id != sectionNodeId))
                {
                    if (_hypercubeCache.TryGetValue(taxonomyNode.Id, out var hc))
                    {
                        hc.RemoveRange(hcNodes);
                        // An entry whose list becomes empty is dropped, so later lookups fall back
                        // to their empty-list result.
                        if (hc.IsEmpty())
                        {
                            _hypercubeCache.Remove(taxonomyNode.Id);
                        }
                    }
                }
            }
            _elementNamesByHypercubeRole.RemoveFromCache(sectionNodeId, taxonomyNode.Name);
            _elementNamesBySectionNodeId.RemoveFromCache(sectionNodeId, taxonomyNode.Name);
            _displayLabelsBySectionNodeId.RemoveFromCache(sectionNodeId, taxonomyNode.DisplayLabel);
        }

        public string ToLoggingString()
        {
            return $"Taxonomy name: '{DisplayName}', Id: '{UniqueId}', Parsing version: '{ParsingVersion}'";
        }

        #region Extension dimension cache initialization

        /// <summary>
        /// Groups dimensions by name from base hypercubes, extension hypercubes and dimensions
        /// without a hypercube, merges clones of each group into a clone of the first, starts
        /// change tracking on the result and stores it, replacing any earlier entry with the same
        /// name.
        /// </summary>
        public void InitializeExtensionDimensionNodesByNameCache()
        {
            foreach (var distinctDim in Definition.Hypercubes.Values
                                        .Concat(ExtensionTaxonomy?.Definition.Hypercubes.Values ?? Enumerable.Empty<HypercubeNode>())
                                        .SelectMany(hc => hc.Dimensions)
                                        .Concat(Definition.DimensionsWithoutHypercube)
                                        .GroupBy(dim => dim.Name))
            {
                var mergeTarget = (IDimensionNode)distinctDim.First().Clone();
                foreach (var dim in distinctDim.Skip(1))
                {
                    mergeTarget.MergeWith((IDimensionNode)dim.Clone());
                }
                mergeTarget.StartDomainMemberChangesTracking();
                _extensionDimensionsByName[distinctDim.Key] = mergeTarget;
            }
        }

        public void InitializeExtensionDomainsByNameCache()
        {
            // Rebuilds the domain cache from the domains of the cached dimensions, flattened with
            // GetAllDomains and keeping the first domain per name; run it after the dimension
            // cache so it sees the merged dimensions.
            _extensionDomainsByName = _extensionDimensionsByName.Values.SelectMany(dim => dim.Domains)
                .SelectMany(dom => dom.GetAllDomains())
                .DistinctBy(dom => dom.Name)
                .ToDictionary(dom => dom.Name);
        }

        #endregion

        /// <summary>
        /// For each table, collects defaults from every definition role key that contains the
        /// table's hypercube role, ignoring case; because the test is containment, a table role
        /// "T1" also matches a key containing "T10". The first key to supply a dimension's default
        /// wins.
        /// </summary>
        private void ProcessTablesHypercubeRoleToDimensionDefaultCache()
        {
            foreach (var tableDef in this.TableDefinitions)
            {
                var tableReferenceKey = tableDef.HypercubeRole;
                // Add throws ArgumentException if two table definitions share a HypercubeRole.
                _tablesDimensionDefaultByHypercubeRoleCache.Add(tableReferenceKey, new Dictionary<string, string>());

                var keysContainingTableId = Definition.DimensionDefaultsByHypercubeRole.Keys.Where(key => key.ContainsOrdinalIgnoreCase(tableReferenceKey));
                foreach (var key in keysContainingTableId)
                {
                    var defaultsByRoleUri = Definition.DimensionDefaultsByHypercubeRole[key];
                    foreach (var defaultKey in defaultsByRoleUri.Keys)
                    {
                        if (!_tablesDimensionDefaultByHypercubeRoleCache[tableReferenceKey].ContainsKey(defaultKey))
                        {
                            _tablesDimensionDefaultByHypercubeRoleCache[tableReferenceKey]
                                .Add(defaultKey, defaultsByRoleUri[defaultKey]);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the base nodes when the label is found there; extension nodes are used only when
        /// the base cache has nothing, so the two are never combined.
        /// </summary>
        private IEnumerable<TaxonomyNode> GetTaxonomyNodesByDisplayLabel(string displayLabel)
        {
            return _taxonomyNodesByDisplayLabel.TryGetValue(displayLabel) ??
                   _extensionTaxonomyNodesByDisplayLabel.TryGetValue(displayLabel) ??
                   Enumerable.Empty<TaxonomyNode>();
        }

        private IDictionary<string, StatisticalCollection<string>> CreateElementNamesByType()
        {
            // Groups every presentation node, the root included, by Type and keeps its name; nodes
            // with a blank type are left out.
            return this.Presentation.GetAllChildNodesIncludingRoot()
                .GroupBy(tn => tn.Type, tn => tn.Name)
                .Where(g => !string.IsNullOrWhiteSpace(g.Key))
                .ToDictionary(g => g.Key, g => g.ToStatisticalCollection());
        }

        private IDictionary<string, List<HypercubeNode>> CreateHypercubeNodesByRole()
        {
            // Definition.Hypercubes is keyed by HypercubeReference; references sharing a role id
            // are grouped, and Distinct removes a hypercube node reached through several
            // references of one role.
            return Definition.Hypercubes
                .GroupBy(hrwh => hrwh.Key.HypercubeRoleId)
                .ToDictionary(g => g.Key, g => g.Select(hrwh => hrwh.Value).Distinct().ToList());
        }

        /// <summary>
        /// Combines primary items from the definition with tags from presentation sections per
        /// role; where a role id equals a section id the names are unioned into one collection.
        /// </summary>
        private IDictionary<string, StatisticalCollection<string>> CreateElementNamesByHypercubeRole()
        {
            if (IsDataPointModel)
            {
                // Hypercubes don't matter in for validations and rendering: all aspects are available for all cells
                return new Dictionary<string, StatisticalCollection<string>>();
            }

            // Combine mappings from definition and presentation trees
            var elementNamesByHypercubeRole = CreateElementNamesByHypercubeRoleFromDefinition();
            foreach (var (hypercubeRoleId, elementNames) in CreateElementNamesByHypercubeRoleFromPresentation())
            {
                if (!elementNamesByHypercubeRole.TryGetValue(hypercubeRoleId, out var existingNamesForRole))
                {
                    elementNamesByHypercubeRole.Add(hypercubeRoleId,
                        existingNamesForRole = new StatisticalCollection<string>(StringComparer.Ordinal));
                }
                // New entries added here use an ordinal comparer, like those created from the
                // definition.
                existingNamesForRole.UnionWith(elementNames);
            }
            return elementNamesByHypercubeRole;
        }

        private IDictionary<string, StatisticalCollection<string>> CreateElementNamesByHypercubeRoleFromDefinition()
        {
            // Each reference maps to the names of primary items that list it, and the names from
            // all references of one role id are flattened into a single collection.
            return Definition.Hypercubes.Keys
                .GroupBy(hr => hr.HypercubeRoleId, hr => GetPrimaryItemsReferringOnHypercube(hr).Select(pi => pi.Name))
                .ToDictionary(g => g.Key, g => g.SelectMany(en => en).ToStatisticalCollection(StringComparer.Ordinal));
        }

        private IEnumerable<PrimaryItemNode> GetPrimaryItemsReferringOnHypercube(HypercubeReference hypercubeReference)
        {
            return Definition.PrimaryItems.Values.Where(pi => pi.Hypercubes.Contains(hypercubeReference));
        }

        private IDictionary<string, StatisticalCollection<string>> CreateElementNamesByHypercubeRoleFromPresentation()
        {
            // Section node id to the names of tag nodes anywhere in that section's subtree, the
            // section node included.
            return Presentation.Children.Single().Children
                .ToDictionary(tn => tn.Id, tn => tn.GetAllChildNodesIncludingRoot()
                    .Where(IsTag)
                    .Select(n => n.Name)
                    .ToStatisticalCollection());
        }

        /// <summary>
        /// A tag is a concrete (non-abstract) node in the Item substitution group.
        /// </summary>
        internal static bool IsTag(TaxonomyNodeBase node)
        {
            return !node.IsAbstract && node.SubstitutionGroup == SubstitutionGroupType.Item;
        }

        private IDictionary<string, StatisticalCollection<string>> CreateCacheBySectionNodeIdIfNeeded(Func<TaxonomyNode, string> keySelector)
        {
            if (IsDataPointModel)
            {
                // Validations are limited to the combinations of primary items present on each cell
                // -> this cache is only needed for validation as we don't know about cell combinations yet
                return new Dictionary<string, StatisticalCollection<string>>();
            }

            return CreateCacheBySectionNodeId(keySelector);
        }

        private IDictionary<string, StatisticalCollection<string>> CreateCacheBySectionNodeId(Func<TaxonomyNode, string> keySelector)
        {
            // Collects the selector's value for every node in each section, the section node
            // itself included, ignoring case.
            return Presentation.Children.Single().Children.ToDictionary(n => n.Id,
                n => n.GetAllChildNodesIncludingRoot().Select(keySelector).ToStatisticalCollection(StringComparer.OrdinalIgnoreCase));
        }

        /// <summary>
        /// With an extension present, hypercubeRole is ignored and the first matching dimension in
        /// the extension definition is returned; otherwise the role must be cached. First throws
        /// InvalidOperationException when no dimension has the name.
        /// </summary>
        private IDimensionNode FindDimensionNode(string hypercubeRole, string dimensionName)
        {
            if (ExtensionTaxonomy != null)
            {
                return ExtensionTaxonomy.Definition.Hypercubes.Values.SelectMany(h => h.Dimensions).First(d => d.Name == dimensionName);
            }
            return _hypercubeNodesByRole[hypercubeRole].SelectMany(h => h.Dimensions)
                .First(d => d.Name == dimensionName);
        }

        private static IEnumerable<string> GetChildMemberNames(IReadOnlyCollection<IDomainMemberNode> domainNodes, string memberName)
        {
            // A missing member becomes an empty option and so an empty sequence; a found member
            // yields the names of its direct children only.
            return FindDomainMemberNode(domainNodes, memberName)
                .ToOption()
                .MatchResult(n => n.Children.Select(mn => mn.Name), Enumerable.Empty<string>());
        }

        /// <summary>
        /// Checks a whole level before descending, then searches each node's children in order; if
        /// a top-level domain and a grandchild share the name, the top-level domain is returned.
        /// </summary>
        private static IDomainMemberNode FindDomainMemberNode(IReadOnlyCollection<IDomainMemberNode> domainNodes, string memberName)
        {
            IDomainMemberNode result = domainNodes.FirstOrDefault(dn => dn.Name == memberName);
            if (result != null)
            {
                return result;
            }

            foreach (var domainMemberNode in domainNodes)
            {
                result = FindDomainMemberNode(domainMemberNode.Children, memberName);
                if (result != null)
                {
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// For each table, this records which of each primary item's hypercubes belong to roles
        /// containing the table's hypercube role, ignoring case. Every primary item gets an entry,
        /// possibly an empty list.
        /// </summary>
        private void ProcessTablesPrimaryItemToHypercubeCache()
        {
            // First pairs each primary item key with the hypercube entries it references, then for
            // every table keeps those whose role id contains the table role, ignoring case.
            if (Definition != null && Definition.PrimaryItems != null)
            {
                Dictionary<string, List<KeyValuePair<HypercubeReference, HypercubeNode>>>
                    hypercubesByPrimaryItem = new Dictionary<string, List<KeyValuePair<HypercubeReference, HypercubeNode>>>();

                foreach (var key in Definition.PrimaryItems.Keys)
                {
                    var primaryItem = Definition.PrimaryItems[key];
                    var hypercubes = Definition.Hypercubes
                        .Where(referenceNodePair => primaryItem.Hypercubes.Contains(referenceNodePair.Key))
                        .ToList();
                    hypercubesByPrimaryItem.Add(key, hypercubes);
                }

                foreach (var tableDef in TableDefinitions)
                {
                    var tableReferenceKey = tableDef.HypercubeRole;
                    Dictionary<string, List<HypercubeNode>> hypercubesByPrimaryItemWithReference = new Dictionary<string, List<HypercubeNode>>();
                    foreach (var primaryItemKey in hypercubesByPrimaryItem.Keys)
                    {
                        var hypercubesWithReference = hypercubesByPrimaryItem[primaryItemKey]
                            .Where(referenceNodePair => referenceNodePair.Key.HypercubeRoleId.ContainsOrdinalIgnoreCase(tableReferenceKey))
                            .Select(referenceNodePair => referenceNodePair.Value)
                            .ToList();
                        hypercubesByPrimaryItemWithReference.Add(primaryItemKey, hypercubesWithReference);
                    }

                    // Add throws ArgumentException when two table definitions share a
                    // HypercubeRole.
                    _tablesHypercubeCache.Add(tableReferenceKey, hypercubesByPrimaryItemWithReference);
                }
            }
        }

        /// <summary>
        /// Reads only the table cache; an unknown role or node id gives a new empty list.
        /// </summary>
        private ICollection<HypercubeNode> GetHypercubesForNodeFromTableCache(string nodeId, string hypercubeRole)
        {
            if (_tablesHypercubeCache.ContainsKey(hypercubeRole) &&
                _tablesHypercubeCache[hypercubeRole].TryGetValue(nodeId, out var hypercubes))
            {
                // Ids that are not primary item keys fall through to an empty list. The list is
                // cloned so callers cannot change the cached hypercubes.
                return hypercubes.Clone().ToList();
            }

            return new List<HypercubeNode>();
        }

        /// <summary>
        /// Depth-first over the whole tree, root included; nodes with an empty name are not
        /// indexed, but their children still are.
        /// </summary>
        private void ProcessTaxonomyNodeForNameCache(TaxonomyNode taxonomyNode)
        {
            if (!string.IsNullOrEmpty(taxonomyNode.Name))
            {
                _taxonomyNodesByElementName.AddToCache(taxonomyNode.Name, taxonomyNode);
                _taxonomyNodesByLabelRole.AddToCache(GetLabelRole(taxonomyNode), taxonomyNode);
                _taxonomyNodesByDisplayLabel.AddToCache(taxonomyNode.DisplayLabel, taxonomyNode);
            }

            foreach (var child in taxonomyNode.Children)
            {
                ProcessTaxonomyNodeForNameCache(child);
            }
        }

        /// <summary>
        /// Builds the "Name-LabelType" key, e.g. a node named "A" with label type X gives "A-X";
        /// TryGetTaxonomyNodeByElementNameAndRole composes the same format, so its labelRole text
        /// must equal the label type's string form.
        /// </summary>
        private static string GetLabelRole(TaxonomyNodeBase taxonomyNode) => $"{taxonomyNode.Name}-{taxonomyNode.LabelType}";

        /// <summary>
        /// Indexes the member under both its id pair and its name pair, then recurses into its
        /// children with the same dimension; existing keys keep their first label.
        /// </summary>
        private void ProcessDomain(IDimensionNode dim, IDomainMemberNode domain)
        {
            var memberXpath = string.Format("{0}:{1}", dim.Id, domain.Id);
            var memberNameXpath = string.Format("{0}:{1}", dim.Name, domain.Name);

            if (!_dimensionDomainMemberDisplayLabelsById.ContainsKey(memberXpath))
            {
                _dimensionDomainMemberDisplayLabelsById.Add(memberXpath, domain.DisplayLabel);
            }

            if (!_dimensionDomainMemberDisplayLabelsByName.ContainsKey(memberNameXpath))
            {
                _dimensionDomainMemberDisplayLabelsByName.Add(memberNameXpath, domain.DisplayLabel);
            }

            foreach (var item in domain.Children)
            {
                ProcessDomain(dim, item);
            }
        }

        /// <summary>
        /// Tries to find all metric nodes with the specified element name matching a given section node.
        /// If sectionNodeId is specified - takes the matching(section) metric node out of found taxonomy metric nodes.
        /// If such a node is not found, then takes the first taxonomy node.
        /// </summary>
        private TaxonomyNode TryGetTaxonomyNodeByElementNameAndRole(string elementName, string labelRole, string sectionNodeId)
        {
            // Prefers a node inside the requested section and otherwise takes the first node in
            // the list.
            TaxonomyNode FindTaxonomyNode(IReadOnlyCollection<TaxonomyNode> taxNodes, string targetSectionNodeId)
            {
                return taxNodes.FirstOrDefault(n => n.GetSectionNode().Id == targetSectionNodeId) ??
                       taxNodes.First();
            }

            // Lookup order: base cache with the requested role, base cache with the not-applicable
            // period role, then the extension cache with each of the two; only when all four miss
            // does the search fall back to element name alone.
            var elementLabelRole = $"{elementName}-{labelRole}";
            var labelRoleWithDefaultPeriodRole = $"{elementName}-{PeriodRole.NotApplicable}";
            var nodes = _taxonomyNodesByLabelRole.TryGetValue(elementLabelRole) ??
                        _taxonomyNodesByLabelRole.TryGetValue(labelRoleWithDefaultPeriodRole) ??
                        _extensionTaxonomyNodesByLabelRole.TryGetValue(elementLabelRole) ??
                        _extensionTaxonomyNodesByLabelRole.TryGetValue(labelRoleWithDefaultPeriodRole);
            if (nodes == null)
            {
                if (!_taxonomyNodesByElementName.TryGetValue(elementName, out var taxNodes) &&
                    !_extensionTaxonomyNodesByElementName.TryGetValue(elementName, out taxNodes))
                {
                    return null;
                }
                return FindTaxonomyNode(taxNodes, sectionNodeId);
            }
            return FindTaxonomyNode(nodes, sectionNodeId);
        }

        /// <summary>
        /// With a hypercube role the table cache is used, otherwise the per-node cache; either way
        /// the caller receives a new list, so editing it leaves the caches unchanged.
        /// </summary>
        public ICollection<HypercubeNode> TryGetHypercubesForNode(string nodeId, string hypercubeRole = null)
        {
            if (!string.IsNullOrEmpty(hypercubeRole))
            {
                return GetHypercubesForNodeFromTableCache(nodeId, hypercubeRole);
            }
            return _hypercubeCache.TryGetValue(nodeId, out var hypercubes)
                ? hypercubes.Clone().ToList()
                : new List<HypercubeNode>();
        }

        /// <summary>
        /// Gets a collection of hypercube nodes that apply for a given taxonomy node.
        /// The collection is filtered to only include hypercube nodes that apply for a section node that a is itself defined by a hypercube node.
        /// </summary>
        public ICollection<HypercubeNode> GetHypercubesForNodeConsideringSectionDimensionality(string nodeId, string sectionId)
        {
            // Keeps only the node's hypercubes that also define the section; an unknown section or
            // node gives an empty list.
            if (!_hypercubeNodesByRole.TryGetValue(sectionId, out var definingHypercubeNodes)
                || !_hypercubeCache.TryGetValue(nodeId, out var hypercubeNodes))
            {
                return new List<HypercubeNode>();
            }

            return definingHypercubeNodes.Intersect(hypercubeNodes).Clone().ToList();
        }

        /// <summary>
        /// Gets the hypercube node for a section, which is defined by a single hypercube (each section a single hypercube)
        /// </summary>
        public Option<HypercubeNode> TryGetSectionHypercube(string sectionId)
        {
            // Unknown sections give None; otherwise the result comes from TrySingle over the
            // section's hypercube list.
            if (!_hypercubeNodesByRole.TryGetValue(sectionId, out var hypercubes))
            {
                return Option<HypercubeNode>.None();
            }
            return hypercubes.TrySingle();
        }

        public ICollection<IDimensionNode> GetAllUniqueAxes()
        {
            // Returns the dictionary's live value collection, which follows later adds, removals
            // and renames.
            return _extensionDimensionsByName.Values;
        }

        /// <summary>
        /// Collects extension dimensions from every cached hypercube list without de-duplicating,
        /// so a dimension in hypercubes shared by several nodes appears once per occurrence.
        /// </summary>
        public IReadOnlyCollection<IDimensionNode> GetAllExtensionDimensionNodes() => _hypercubeCache.Values
                .SelectMany(x => x)
                .SelectMany(hn => hn.Dimensions)
                .Where(dn => dn.IsExtension)
                .ToReadOnly();

        /// <summary>
        /// Same walk as above, going down to every domain member in each dimension's domain trees
        /// and keeping those flagged IsExtension.
        /// </summary>
        public IReadOnlyCollection<IDomainMemberNode> GetAllExtensionDomainMemberNodes() => _hypercubeCache.Values
                .SelectMany(x => x)
                .SelectMany(hn => hn.Dimensions)
                .SelectMany(dim => dim.Domains)
                .SelectMany(dom => dom.GetAllDomains())
                .Where(dom => dom.IsExtension)
                .ToReadOnly();

        public ISet<IDomainMemberNode> GetSectionDomains(string sectionId)
        {
            // The indexer throws KeyNotFoundException for a section without hypercubes; the set
            // removes members reached through several hypercubes.
            return _hypercubeNodesByRole[sectionId]
                .SelectMany(hc => hc.Dimensions)
                .SelectMany(dim => dim.Domains)
                .SelectMany(dom => dom.GetAllDomains())
                .ToHashSet();
        }

        public HypercubeNode GetHypercubeByName(string hypercubeName)
        {
            // First throws InvalidOperationException when no hypercube has that name.
            return Definition.Hypercubes.Values.First(hc => hc.Name == hypercubeName);
        }

        /// <summary>
        /// Swaps same-named hypercubes for the new one in both the per-node and the per-section
        /// caches.
        /// </summary>
        public void UpdateDefinitionCaches(HypercubeNode newHypercube)
        {
            UpdateDefinitionCache(_hypercubeCache.Values, newHypercube);
            UpdateDefinitionCache(_hypercubeNodesByRole.Values, newHypercube);
        }

        public void UpdateHypercubeCache(HypercubeNode newHypercube)
        {
            UpdateDefinitionCache(_hypercubeCache.Values, newHypercube);
        }


        /// <summary>
        /// Matches by Name and appends the replacement at the end of each list, so the hypercube's
        /// position changes and each same-named entry adds one copy of the replacement.
        /// </summary>
        private static void UpdateDefinitionCache(IEnumerable<List<HypercubeNode>> values, HypercubeNode newHypercube)
        {
            foreach (var cache in values)
            {
                // ToList snapshots the matches, because removing from a list while a Where over it
                // is being enumerated throws InvalidOperationException.
                foreach (var h in cache.Where(h => h.Name == newHypercube.Name).ToList())
                {
                    cache.Remove(h);
                    cache.Add(newHypercube);
                }
            }
        }

        /// <summary>
        /// Process PrimaryItem to Hypercube cache
        /// </summary>
        private void ProcessPrimaryItemToHypercubeCache()
        {
            // Maps each primary item key to the hypercube nodes whose references it lists; this
            // seeds the per-node cache that AddTaxonomyNodeToCaches and the hypercube queries
            // read.
            if (Definition != null && Definition.PrimaryItems != null)
            {
                foreach (var key in Definition.PrimaryItems.Keys)
                {
                    var primaryItem = Definition.PrimaryItems[key];
                    var hypercubes = Definition.Hypercubes
                        .Where(hcNode => primaryItem.Hypercubes.Contains(hcNode.Key))
                        .Select(hcNode => hcNode.Value)
                        .ToList();
                    // Add throws ArgumentException if the key is already present, which is why
                    // ProcessNameCaches is meant to run once.
                    _hypercubeCache.Add(key, hypercubes);
                }
            }
        }

        /// <summary>
        /// Matches by Id, checking the given member first and then searching each child subtree
        /// recursively; null means no member in the tree has that id.
        /// </summary>
        private IDomainMemberNode FindDomainMemberById(string domainId, IDomainMemberNode domainMembers)
        {
            IDomainMemberNode result = null;
            if (domainMembers.Id == domainId)
            {
                result = domainMembers;
            }
            else
            {
                foreach (var child in domainMembers.Children)
                {
                    IDomainMemberNode target = null;
                    target = FindDomainMemberById(domainId, child);
                    if (target != null)
                    {
                        result = target;
                    }
                }
            }
            return result;
        }
    }
}

/*
 * Finds the hypercubes for a taxonomy node, fills their typed dimensions with typed domain items,
 * marks domain members as selected from segment and scenario references, and turns table-axis
 * constraints into domain member references. Typed dimension members are gathered from every
 * loaded taxonomy that shares the given taxonomy's group name. They are cached per dimension Id
 * within one call. Selection first marks members in the hypercube trees and counts the references
 * that are not dimension defaults. It then enables each segment or scenario hypercube whose count
 * of ExplicitComplete dimensions equals that count. The hypercube nodes passed in are changed in
 * place, and the service keeps no state of its own between calls.
 */
using EnsureThat;
using Services.Contracts;
using Services.Contracts.Taxonomy;
using Common.Extensions;
using Data;
using Prism.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using TaxonomyData;

namespace Services
{
    internal sealed class TaxonomyHypercubesService : ITaxonomyHypercubesService
    {
        /// <summary>
        /// Every dependency is checked for null here, so later code uses the fields without further
        /// checks.
        /// </summary>
        public TaxonomyHypercubesService(ILoggerFacade logger, ITaxonomyService taxonomyService, IDomainMemberNamesComparer domainMemberNamesComparer)
        {
            Ensure.That(logger, nameof(logger)).IsNotNull();
            Ensure.That(taxonomyService, nameof(taxonomyService)).IsNotNull();
            Ensure.That(domainMemberNamesComparer, nameof(domainMemberNamesComparer)).IsNotNull();

            _logger = logger;
            _taxonomyService = taxonomyService;
            _domainMemberNamesComparer = domainMemberNamesComparer;
        }

        public IEnumerable<HypercubeNode> GetHypercubesForNode(ApplicationTaxonomy taxonomy, string nodeId, IEnumerable<ITypedDomainItem> typedDomainItems, string hypercubeRole)
        {
            Ensure.That(taxonomy, nameof(taxonomy)).IsNotNull();

            // A taxonomy with no definition, or a node that is not one of its primary items, gives
            // an empty sequence rather than an error.
            if (taxonomy.Definition == null || !taxonomy.Definition.PrimaryItems.Keys.Contains(nodeId))
            {
                return Enumerable.Empty<HypercubeNode>();
            }

            var hypercubes = taxonomy.TryGetHypercubesForNode(nodeId, hypercubeRole);

            // Typed dimensions are rebuilt on every hypercube returned, duplicates included,
            // before Distinct drops the duplicates from the result.
            InitializeTypedDimensions(taxonomy, hypercubes, typedDomainItems);

            return hypercubes.Distinct();
        }

        public IEnumerable<HypercubeNode> GetHypercubesForNodeConsideringSectionDimensionality(
            ApplicationTaxonomy taxonomy, string sectionId, string nodeId)
        {
            Ensure.That(taxonomy, nameof(taxonomy)).IsNotNull();

            return (taxonomy.Definition != null)
                ? taxonomy.GetHypercubesForNodeConsideringSectionDimensionality(nodeId, sectionId).Distinct()
                : Enumerable.Empty<HypercubeNode>();
        }

        public void SelectDomainMembersInHypercubes(IEnumerable<HypercubeNode> hypercubes,
            ApplicationTaxonomy taxonomy, IEnumerable<BaseDomainMemberReference> segmentDomainMembersForSelection,
            IEnumerable<BaseDomainMemberReference> scenarioDomainMembersForSelection)
        {
            // One list is shared by the segment pass, the scenario pass and the enabling loop
            // below, so the input sequence is enumerated only once.
            var hypercubeList = hypercubes.AsList();

            var segmentCount = SelectDomainMembersInHypercubes(hypercubeList, taxonomy, segmentDomainMembersForSelection,
                ContextElementType.Segment);
            var scenarioCount = SelectDomainMembersInHypercubes(hypercubeList, taxonomy, scenarioDomainMembersForSelection,
                ContextElementType.Scenario);

            foreach (var hypercube in hypercubeList)
            {
                // Each count covers all hypercubes of that context type together, not just this
                // one. For example, segment references counted as 2 enable a segment hypercube
                // with two ExplicitComplete dimensions and disable one with three. Hypercubes of
                // any other context type keep their IsEnabled value.
                var directDimsCount = hypercube.Dimensions.Count(dim => dim.State == DimensionState.ExplicitComplete);

                switch (hypercube.ContextElement)
                {
                    case ContextElementType.Segment:
                        hypercube.IsEnabled = segmentCount == directDimsCount;
                        break;
                    case ContextElementType.Scenario:
                        hypercube.IsEnabled = scenarioCount == directDimsCount;
                        break;
                }
            }
        }

        public IReadOnlyCollection<BaseDomainMemberReference> GetSelectedDimensionReferences(
            IEnumerable<TableAxisConstraintBase> constraints, string hypercubeRole,
            ApplicationTaxonomy taxonomy, bool shouldAddDefaultMembers)
        {
            // Constraints that convert to null are dropped: ignored types, default constraints,
            // and default members when shouldAddDefaultMembers is false.
            return constraints
                .Select(c => TryConvertToDomainMemberReference(c, taxonomy, hypercubeRole, shouldAddDefaultMembers))
                .Where(dmr => dmr != null)
                .ToReadOnly();
        }

        private void InitializeTypedDimensions(ApplicationTaxonomy taxonomy,
            IEnumerable<HypercubeNode> hypercubes, IEnumerable<ITypedDomainItem> typedDomainItems)
        {
            // Maps a typed dimension Id to its filtered items, so a dimension used by several
            // hypercubes is filtered once and its list is reused for each node.
            Dictionary<string, List<ITypedDomainItem>> typedDims = new Dictionary<string, List<ITypedDomainItem>>();
            var taxonomies = GetTaxonomiesFromGroup(taxonomy.TaxonomyGroupName);

            foreach (var hypercube in hypercubes)
            {
                foreach (var typedDimension in GetTypedDimensions(hypercube))
                {
                    List<ITypedDomainItem> dimItems;
                    if (!typedDims.TryGetValue(typedDimension.Id, out dimItems))
                    {
                        dimItems = new List<ITypedDomainItem>();

                        // Each group taxonomy filters the items with its own typed domain
                        // definition, and the results are appended into one list.
                        foreach (var tax in taxonomies)
                        {
                            dimItems.AddRange(FilterTypedDomainItemsForDimension(typedDomainItems, typedDimension, tax.UniqueId));
                        }

                        typedDims.Add(typedDimension.Id, dimItems);
                    }

                    InitializeTypedDomainMemberNodes(typedDimension, dimItems);
                }
            }
        }

        private IReadOnlyCollection<ApplicationTaxonomy> GetTaxonomiesFromGroup(string taxonomyGroupName)
        {
            // The group name is matched with ordinal string equality, so a null group name matches
            // only taxonomies whose group name is also null.
            return _taxonomyService.GetLoadedTaxonomies().Where(t => t.TaxonomyGroupName == taxonomyGroupName).ToList();
        }

        private IEnumerable<TypedDimensionNode> GetTypedDimensions(HypercubeNode hypercube)
        {
            // A dimension flagged as typed that is not a TypedDimensionNode is dropped by OfType.
            return hypercube.Dimensions.Where(dim => dim.IsTypedDimension).OfType<TypedDimensionNode>();
        }

        private void InitializeTypedDomainMemberNodes(TypedDimensionNode typedDimension, IEnumerable<ITypedDomainItem> typedDomainItems)
        {
            // Existing members are cleared before change tracking starts, and the new members are
            // added only after it has started.
            typedDimension.Domains.Clear();
            typedDimension.StartDomainMemberChangesTracking();

            // Items are de-duplicated by their own equality. Each Id is stored in string form,
            // which SelectDomainMemberInDimension compares with the string of a typed reference's
            // TypedReferenceObjectId.
            typedDimension.Domains.AddRange(typedDomainItems.Distinct().Select(tdi => new TypedDomainMemberNode
            {
                DimensionId = tdi.DimensionId,
                DisplayLabel = tdi.DisplayName,
                Id = tdi.Id.ToString(),
                IsAbstract = false,
                IsUsable = true
            }));
        }

        private IEnumerable<ITypedDomainItem> FilterTypedDomainItemsForDimension(IEnumerable<ITypedDomainItem> typeDomainItems, IDimensionNode dimension, string taxonomyUniqueId)
        {
            // The cast succeeds for callers here because GetTypedDimensions yields only
            // TypedDimensionNode instances.
            var typedDomainItemDef = _taxonomyService.GetTypedDomainDefinition(taxonomyUniqueId, (TypedDimensionNode)dimension);

            return typeDomainItems.Where(typedDomainItem =>
                typedDomainItem.TaxonomyId == taxonomyUniqueId &&
                typedDomainItem.ElementName == typedDomainItemDef.ElementName &&
                typedDomainItem.DimensionId == typedDomainItemDef.DimensionId);
        }

        /// <summary>
        /// Returns how many references were selected in at least one matching dimension of the
        /// given context type, leaving out references that are the default member of the first
        /// matching dimension.
        /// </summary>
        private int SelectDomainMembersInHypercubes(IEnumerable<HypercubeNode> hypercubes, ApplicationTaxonomy taxonomy,
            IEnumerable<BaseDomainMemberReference> domainMembersForSelection,
            ContextElementType contextElementType)
        {
            var selectedMemberCount = 0;
            // Dimensions of all hypercubes of this context type are flattened, so the same
            // dimension name can appear once per hypercube.
            var hypercubesDimensions = GetAllDimensions(hypercubes, contextElementType);

            foreach (var domainMember in domainMembersForSelection)
            {
                var wasMemberSelected = false;

                var nodesForDomainMember = FilterHypercubesDimensionsForMember(hypercubesDimensions, domainMember);

                foreach (var dimensionNode in nodesForDomainMember)
                {
                    // Selection still runs in every matching node, so the member is marked in each
                    // hypercube that carries the dimension, even after the reference has been
                    // counted.
                    var isSelectedInNode = SelectDomainMemberInDimension(dimensionNode.Domains, domainMember);

                    // Only the first node where the member is found decides whether the reference
                    // is counted. For example, a member found in three hypercubes still adds one.
                    if (wasMemberSelected || !isSelectedInNode)
                    {
                        continue;
                    }

                    // A default member is still marked as selected in the tree but is not counted.
                    // Setting the flag below also stops a later node from counting it.
                    if (!IsDefaultDomainMemberForDimension(dimensionNode, domainMember, taxonomy))
                    {
                        selectedMemberCount++;
                    }

                    wasMemberSelected = true;
                }
            }

            return selectedMemberCount;
        }

        private IEnumerable<IDimensionNode> FilterHypercubesDimensionsForMember(
            IReadOnlyCollection<IDimensionNode> hypercubesDimensions, BaseDomainMemberReference domainMember)
        {
            return hypercubesDimensions.Where(dim => dim.Name == domainMember.Dimension);
        }

        /// <summary>
        /// Explicit and choice references search DomainMemberNode trees depth-first, and typed
        /// references compare node Ids. The search returns true at the first match, so only the
        /// first name found from a choice reference is selected.
        /// </summary>
        private bool SelectDomainMemberInDimension(IEnumerable<IDomainMemberNode> dimensionDomainMembers, BaseDomainMemberReference domainMemberForSelection)
        {
            var (isTypedDomainMemberWithMembers, domainMemberNames) = GetIsTypedDomainMemberWithMembers(domainMemberForSelection);

            foreach (var dimensionDomainMember in dimensionDomainMembers)
            {
                // In explicit mode, nodes that are not DomainMemberNode are passed over by the
                // continue below.
                if (!isTypedDomainMemberWithMembers && dimensionDomainMember is DomainMemberNode)
                {
                    foreach (var domainMemberName in domainMemberNames)
                    {
                        // A default member is unselected whenever it is visited. If it is itself
                        // the match, the next step selects it again.
                        if (dimensionDomainMember.IsDefault)
                        {
                            dimensionDomainMember.IsSelected = false;
                        }

                        if (AreEqualDomainMemberNames(dimensionDomainMember.Name, domainMemberName))
                        {
                            dimensionDomainMember.IsSelected = true;

                            return true;
                        }

                        // The whole reference is passed down to the children. For example, choice
                        // [A, B] against node X with child B tests A at X, recurses, then finds B
                        // in the child and returns true.
                        if (dimensionDomainMember.Children.Count > 0
                            && SelectDomainMemberInDimension(dimensionDomainMember.Children, domainMemberForSelection))
                        {
                            return true;
                        }
                    }
                }

                if (!isTypedDomainMemberWithMembers)
                {
                    continue;
                }

                var typedDomainMember = dimensionDomainMember as TypedDomainMemberNode;
                // Single cannot throw here, because the typed case always yields a one-element
                // array.
                if (typedDomainMember != null && typedDomainMember.Id == domainMemberNames.Single())
                {
                    dimensionDomainMember.IsSelected = true;

                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// The flag is true only for typed references. The names are the single member, the choice
        /// members, or the typed object Id as a string. Any other reference type throws.
        /// </summary>
        private static (bool, IReadOnlyCollection<string>) GetIsTypedDomainMemberWithMembers(BaseDomainMemberReference domainMemberReference)
        {
            switch (domainMemberReference)
            {
                case ExplicitDomainMemberReference explicitDomainReference:
                    return (false, new[] { explicitDomainReference.Member });
                case ChoiceExplicitDomainMemberReference choiceExplicitDomainMemberReference:
                    return (false, choiceExplicitDomainMemberReference.Members);
                case TypedDomainMemberReference typedDomainMemberReference:
                    return (true, new[] { typedDomainMemberReference.TypedReferenceObjectId.ToString() });
                default:
                    throw new ArgumentOutOfRangeException(
                        "Unknown '" + domainMemberReference.GetType().Name + "' domain member reference");
            }
        }

        private bool AreEqualDomainMemberNames(string name, string otherName)
        {
            return _domainMemberNamesComparer.AreEqual(name, otherName);
        }

        private static IReadOnlyCollection<IDimensionNode> GetAllDimensions(IEnumerable<HypercubeNode> hypercubes,
            ContextElementType contextElementType)
        {
            return hypercubes
                .Where(hc => hc.ContextElement == contextElementType)
                .SelectMany(hc => hc.Dimensions)
                .ToReadOnly();
        }

        /// <summary>
        /// Only single-member explicit references can count as defaults, so choice and typed
        /// references are always counted.
        /// </summary>
        private bool IsDefaultDomainMemberForDimension(IDimensionNode dimension, BaseDomainMemberReference domainMember, ApplicationTaxonomy taxonomy)
        {
            if (!(domainMember is ExplicitDomainMemberReference explicitDomainMemberReference))
            {
                return false;
            }

            var defaultDomainMemberNode = GetDefaultDomainMemberForDimension(dimension, taxonomy);
            return defaultDomainMemberNode != null && defaultDomainMemberNode.Name == explicitDomainMemberReference.Member;
        }

        private IDomainMemberNode GetDefaultDomainMemberForDimension(IDimensionNode dimension, ApplicationTaxonomy taxonomy)
        {
            // The safe cast comes before the type check, and the check throws for anything that is
            // not a DimensionNode. So dimensionNode is never null past this point.
            var dimensionNode = dimension as DimensionNode;

            if (!(dimension is DimensionNode))
            {
                throw new InvalidOperationException("Only DimensionNode can be checked for DimensionDefaultMemberId");
            }

            var defaultMemberId = dimensionNode.DimensionDefaultMemberId;

            // A dimension with no default member Id has no default node, and then nothing is
            // treated as its default.
            if (string.IsNullOrEmpty(defaultMemberId))
            {
                return null;
            }

            return taxonomy.GetDomainMemberNodeById(dimension.Name, defaultMemberId);
        }

        private BaseDomainMemberReference TryConvertToDomainMemberReference(TableAxisConstraintBase tableAxisConstraintBase,
            ApplicationTaxonomy taxonomy, string hypercubeRole, bool shouldAddDefaultMembers)
        {
            // Plain constraints go through the full checks below. Choice constraints convert
            // directly, without default or typed checks.
            switch (tableAxisConstraintBase)
            {
                case TableAxisConstraint constraint:
                    return TryConvertToDomainMemberReference(constraint, taxonomy, hypercubeRole, shouldAddDefaultMembers);
                case TableAxisChoiceConstraint tableAxisChoiceConstraint:
                    return ConvertToDomainMemberReference(tableAxisChoiceConstraint);
                default:
                    throw new ArgumentOutOfRangeException(
                        "Unknown '" + tableAxisConstraintBase.GetType().Name + "' constraint type");
            }
        }

        private BaseDomainMemberReference TryConvertToDomainMemberReference(TableAxisConstraint tableAxisConstraint,
            ApplicationTaxonomy taxonomy, string hypercubeRole, bool shouldAddDefaultMembers)
        {
            // Constraints flagged as default, and constraint types that are not dimension names,
            // produce no reference.
            if (tableAxisConstraint.IsDefaultConstraint || ConstraintsTypesToIgnore.Contains(tableAxisConstraint.Type))
            {
                return null;
            }

            // Typed dimensions are detected by name before the default-member check. The
            // constraint value must be in Guid format, or the Guid constructor throws a
            // FormatException.
            if (DoesTaxonomyContainTypedDimension(taxonomy, tableAxisConstraint.Type))
            {
                return new TypedDomainMemberReference(tableAxisConstraint.Type, new Guid(tableAxisConstraint.Value));
            }

            // Default members are dropped only when shouldAddDefaultMembers is false, and each
            // dropped member is logged at debug level.
            if (!shouldAddDefaultMembers && IsDefaultConstraint(tableAxisConstraint, taxonomy, hypercubeRole))
            {
                _logger.Debug($"Default member ({tableAxisConstraint.Type}:{tableAxisConstraint.Value}) excluded from tag members.");
                return null;
            }

            return new ExplicitDomainMemberReference(tableAxisConstraint.Type, tableAxisConstraint.Value);
        }

        private static bool DoesTaxonomyContainTypedDimension(ApplicationTaxonomy taxonomy, string dimensionName)
        {
            return taxonomy.TypedDimensions.Any(td => td.Name == dimensionName);
        }

        private static bool IsDefaultConstraint(TableAxisConstraint constraint, ApplicationTaxonomy taxonomy, string hypercubeRole)
        {
            // With no explicit default list, the default is looked up by hypercube role and
            // dimension. Otherwise any matching pair counts. For example, the pair (D, M) in the
            // list makes a constraint of type D with value M a default, whatever the role.
            return taxonomy.DimensionDefaultMembers.Count == 0
                ? constraint.Value == taxonomy.GetDimensionDefaultByTableHypercubeRole(hypercubeRole, constraint.Type)
                : taxonomy.DimensionDefaultMembers.Any(
                    dm => dm.Dimension == constraint.Type && dm.DefaultMember == constraint.Value);
        }

        private static BaseDomainMemberReference ConvertToDomainMemberReference(TableAxisChoiceConstraint tableAxisChoiceConstraint)
        {
            return new ChoiceExplicitDomainMemberReference(tableAxisChoiceConstraint.Type, tableAxisChoiceConstraint.Values);
        }

        /// <summary>
        /// Type names are matched case-sensitively by the default comparer. Constraints of these
        /// types never yield a domain member reference.
        /// </summary>
        private static readonly ISet<string> ConstraintsTypesToIgnore = new HashSet<string>
        {
            "concept", "entity-identifier", "period", "unit", "segment", "scenario", "period instant", "period type", "period start", "period end", "typed-dimension"
        };

        private readonly ILoggerFacade _logger;
        private readonly ITaxonomyService _taxonomyService;
        private readonly IDomainMemberNamesComparer _domainMemberNamesComparer;
    }
}

/*
 * Builds an extension taxonomy's section structure from configured section contexts and author
 * settings. The constructor only stores the raw inputs. Initialize must run before lookups,
 * ExtensionPrefix, CoreSectionCodes or Presentation are used. It picks the active section
 * contexts, merging some of them when profit or loss is combined, and indexes them by code. It
 * then ranks each section's core codes for auto-tagging and grows a copied presentation tree and
 * the Definition hypercubes inside the given ApplicationTaxonomy. Rebuild later recomputes just
 * the auto-tagging ranking for new settings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Extensions;
using EnsureThat;
using JetBrains.Annotations;
using SuccincT.Options;
using TaxonomyData;

namespace Data
{
    /// <summary>
    /// Represents extension taxonomy.
    /// </summary>
    public sealed class ExtensionTaxonomy
    {
        /// <summary>
        /// Maps a selector (settings property name, value) to the section code used for that
        /// choice; filled once by the constructor and read only when ranking core codes for
        /// auto-tagging.
        /// </summary>
        [NotNull]
        private readonly IDictionary<ExtensionTax.SectionCodeSelector, string> _sectionCodesBySelector;

        /// <summary>
        /// Every configured section context, unfiltered; Initialize derives the active set from it.
        /// </summary>
        [NotNull]
        private readonly IReadOnlyCollection<ExtensionTax.SectionContext> _allSectionContexts;

        /// <summary>
        /// Instance with no codes, selectors or contexts; it has not been initialized, so members
        /// that need Initialize are not usable on it.
        /// </summary>
        public static ExtensionTaxonomy Empty { get; } = new ExtensionTaxonomy(
            Enumerable.Empty<string>(),
            Enumerable.Empty<string>(),
            Enumerable.Empty<(ExtensionTax.SectionCodeSelector, string)>(),
            Enumerable.Empty<ExtensionTax.SectionContext>());

        /// <summary>
        /// Active contexts chosen by Initialize; the code index and the auto-tagging ranking below
        /// are both built over this set.
        /// </summary>
        [NotNull]
        private IReadOnlyCollection<ExtensionTax.SectionContext> _sectionContexts;

        [NotNull]
        private IDictionary<string, ExtensionTax.SectionContext> _sectionContextsByCode;

        /// <summary>
        /// Per active section code, its core section codes reordered so that codes matching the
        /// author's chosen statement options move ahead of their alternatives.
        /// </summary>
        [NotNull]
        private IDictionary<string, IReadOnlyCollection<string>> _coreSectionCodesSortedForAutoTaggingBySectionCode;

        [NotNull]
        public DimensionalDefinition Definition { get; set; } = new DimensionalDefinition();

        [NotNull]
        private IAuthorSettings _authorSettings;

        [NotNull]
        private string _extensionNamespace;

        /// <summary>
        /// Duplicate selectors make ToDictionary throw ArgumentException, while duplicates in the
        /// two code sequences simply collapse into the sets.
        /// </summary>
        public ExtensionTaxonomy(
            [NotNull] IEnumerable<string> mainCoreSectionCodes,
            [NotNull] IEnumerable<string> extensionSectionCodesWithDisabledAutoTagging,
            [NotNull] IEnumerable<(ExtensionTax.SectionCodeSelector, string)> sectionCodeSelectorsWithCodes,
            [NotNull] IEnumerable<ExtensionTax.SectionContext> sectionContexts)
        {
            Ensure.That(mainCoreSectionCodes, nameof(mainCoreSectionCodes)).IsNotNull();
            Ensure.That(sectionContexts, nameof(sectionContexts)).IsNotNull();

            MainCoreSectionCodes = mainCoreSectionCodes.ToHashSet();
            ExtensionSectionCodesWithDisabledAutoTagging = extensionSectionCodesWithDisabledAutoTagging.ToHashSet();
            _sectionCodesBySelector = sectionCodeSelectorsWithCodes.ToDictionary(x => x.Item1, x => x.Item2);
            _allSectionContexts = sectionContexts.ToReadOnly();
        }

        /// <summary>
        /// Reads the author settings stored by Initialize, so it is only valid after that call;
        /// section names and placeholder hypercube ids and names are built from it.
        /// </summary>
        public string ExtensionPrefix => _authorSettings.GetExtensionPrefixOrDefault();

        /// <summary>
        /// Becomes true after Initialize method is invoked.
        /// </summary>
        public bool IsInitialized { get; set; }

        /// <summary>
        /// Can be used retrieve taxonomies by Presentation trees.
        /// </summary>
        public TaxonomyNode Presentation { get; private set; }

        [NotNull]
        public ISet<string> MainCoreSectionCodes { get; }

        [NotNull]
        public ISet<string> ExtensionSectionCodesWithDisabledAutoTagging { get; }

        [NotNull]
        public ISet<string> CoreSectionCodes { get; private set; }

        /// <summary>
        /// Null before Initialize; Single throws unless the presentation root has exactly one
        /// child.
        /// </summary>
        [CanBeNull]
        public TaxonomyNode PresentationNode => Presentation?.Children.Single();

        /// <summary>
        /// Order matters here: the active contexts must exist before the code index and ranking
        /// iterate them, and the settings and namespace must be stored before the linkbases are
        /// built, since section ids, names and hypercube ids read them. A false
        /// disclosed-separately flag selects the combined profit-or-loss contexts.
        /// </summary>
        public void Initialize(ApplicationTaxonomy taxonomy, IAuthorSettings authorSettings, bool hasLegacyExtensionNamespaceIssue)
        {
            _sectionContexts = CreateSectionContexts(!authorSettings.IsStatementOfProfitAndLossDisclosedSeparately).ToReadOnly();
            // ToDictionary throws if two active contexts share a code.
            _sectionContextsByCode = _sectionContexts.ToDictionary(sc => sc.Code);
            _coreSectionCodesSortedForAutoTaggingBySectionCode = CreateCoreSectionCodesSortedForAutoTaggingBySectionCode(authorSettings);
            _authorSettings = authorSettings;
            // The legacy flag selects the raw namespace instead of the default one.
            _extensionNamespace = hasLegacyExtensionNamespaceIssue ? authorSettings.GetRawExtensionNamespaceOrDefault() : authorSettings.GetExtensionNamespaceOrDefault();
            // Union of all active sections' core codes, without duplicates.
            CoreSectionCodes = _sectionContexts.SelectMany(sc => sc.CoreSectionCodes).ToHashSet();

            // Extension dimension and domain caches are initialized before the linkbases are
            // built, which look up extension dimensions by name.
            taxonomy.InitializeExtensionDimensionNodesByNameCache();
            taxonomy.InitializeExtensionDomainsByNameCache();
            InitializePresentationAndDefinitionLinkbases(taxonomy);

            IsInitialized = true;
        }

        /// <summary>
        /// Only the auto-tagging ranking changes; active contexts, linkbases and the settings
        /// behind ExtensionPrefix stay as Initialize left them. Initialize must have run, since the
        /// ranking iterates the active contexts.
        /// </summary>
        public void Rebuild(IAuthorSettings authorSettings)
        {
            _coreSectionCodesSortedForAutoTaggingBySectionCode = CreateCoreSectionCodesSortedForAutoTaggingBySectionCode(authorSettings);
        }

        [NotNull]
        public ExtensionTax.SectionContext FindSectionContext([NotNull] string sectionCode)
        {
            // Unlike TryFindSectionContext, an unknown code raises InvalidOperationException
            // naming the code.
            return TryFindSectionContext(sectionCode).OrValue(
                () => throw new InvalidOperationException($"Section context '{sectionCode}' was not found"));
        }

        [NotNull]
        public Option<ExtensionTax.SectionContext> TryFindSectionContext([NotNull] string sectionCode)
        {
            return _sectionContextsByCode.TryGetValue(sectionCode);
        }

        [NotNull]
        public IReadOnlyCollection<string> FindCoreSectionCodesSortedForAutoTagging([NotNull] string sectionCode)
        {
            // Throws KeyNotFoundException for a code that is not an active section.
            return _coreSectionCodesSortedForAutoTaggingBySectionCode[sectionCode];
        }

        [NotNull]
        private IEnumerable<ExtensionTax.SectionContext> CreateSectionContexts(bool areProfitAndLossCombined)
        {
            // Profit or loss shown separately: contexts flagged for the combined case are dropped
            // and the rest are cloned. The sequence is lazy until Initialize materializes it.
            if (!areProfitAndLossCombined)
            {
                return _allSectionContexts
                    .Where(sc => !sc.ShouldUseIfProfitOrLossCombined)
                    .Select(sc => sc.Clone());
            }

            return CreateCombinedSectionContexts();
        }

        [NotNull]
        private IEnumerable<ExtensionTax.SectionContext> CreateCombinedSectionContexts()
        {
            var sectionContextsByMappedCode = CreateSectionContextsByMappedCode();

            // Contexts that map into another code vanish as separate sections. A context that is
            // the target of such mappings becomes a merge of its sources; otherwise it is renamed
            // if it has a combined-case code, or cloned unchanged.
            return _allSectionContexts
                .Where(sc => !sc.MappedCodeIfProfitOrLossCombined.HasValue)
                .Select(sc =>
                {
                    if (sectionContextsByMappedCode.TryGetValue(sc.Code, out var sectionContextsForMapping))
                    {
                        return CreateMappedSectionContext(sc, sectionContextsForMapping);
                    }
                    if (sc.CodeIfProfitOrLossCombined.Match(out var codeIfProfitOrLossCombined))
                    {
                        return sc.Clone(codeIfProfitOrLossCombined);
                    }
                    return sc.Clone();
                });
        }

        [NotNull]
        private IDictionary<string, List<ExtensionTax.SectionContext>> CreateSectionContextsByMappedCode()
        {
            // Groups mapping sources by target code; every group has at least one member, which
            // the Aggregate in CreateMappedSectionContext needs.
            return _allSectionContexts
                .Where(sc => sc.MappedCodeIfProfitOrLossCombined.HasValue)
                .GroupBy(sc => sc.MappedCodeIfProfitOrLossCombined.Value)
                .ToDictionary(g => g.Key, g => g.ToList());
        }

        [NotNull]
        internal static ExtensionTax.SectionContext CreateMappedSectionContext(
            [NotNull] ExtensionTax.SectionContext sectionContext,
            [NotNull] IReadOnlyCollection<ExtensionTax.SectionContext> sectionContextsForMapping)
        {
            // Core codes shared by every source context, in the first source's order.
            var commonCoreSectionCodes = sectionContextsForMapping
                .Select<ExtensionTax.SectionContext, IEnumerable<string>>(sc => sc.CoreSectionCodes)
                .Aggregate((x, y) => x.Intersect(y))
                .ToList();

            var allCoreSectionCodes = sectionContextsForMapping.SelectMany(sc => sc.CoreSectionCodes);

            // Codes found in only some sources come first (distinct, first-seen order), shared
            // codes last; e.g. sources [X, Y] and [Y, Z] give [X, Z, Y]. Only the sources' node
            // and hypercube references flagged for the combined case are passed on; the target
            // context's own lists do not feed these arguments.
            return sectionContext.Clone(
                allCoreSectionCodes.Except(commonCoreSectionCodes).Concat(commonCoreSectionCodes),
                sectionContextsForMapping
                    .SelectMany(c => c.TaxonomyNodeReferences)
                    .Where(r => r.ShouldUseIfProfitOrLossCombined),
                sectionContextsForMapping
                    .SelectMany(c => c.HypercubeReferences.Where(r => r.ShouldUseIfProfitOrLossCombined)));
        }

        [NotNull]
        private IDictionary<string, IReadOnlyCollection<string>> CreateCoreSectionCodesSortedForAutoTaggingBySectionCode(IAuthorSettings authorSettings)
        {
            var result = new Dictionary<string, IReadOnlyCollection<string>>();
            // Each pair is (code for the option not chosen, code for the chosen option).
            var codesToReplaceWithReplacements = GetCodesToReplaceWithReplacements(authorSettings);

            foreach (var sectionContext in _sectionContexts)
            {
                var coreSectionCodesForAutoTagging = sectionContext.CoreSectionCodes.ToList();

                // Pairs apply in order to the same list, so later swaps see the result of earlier
                // ones.
                foreach (var (replace, replacement) in codesToReplaceWithReplacements)
                {
                    var replaceMainCoreSectionCodeIndex = coreSectionCodesForAutoTagging.IndexOf(replace);
                    var replacementMainCoreSectionCodeIndex = coreSectionCodesForAutoTagging.IndexOf(replacement);

                    // Swaps only when both codes are present and the other code sits before the
                    // chosen one; e.g. [A, B, C] with pair (A, C) becomes [C, B, A], while [C, B,
                    // A] stays unchanged.
                    if (
                        replaceMainCoreSectionCodeIndex <= replacementMainCoreSectionCodeIndex &&
                        replaceMainCoreSectionCodeIndex != -1 &&
                        replacementMainCoreSectionCodeIndex != -1)
                    {
                        coreSectionCodesForAutoTagging[replaceMainCoreSectionCodeIndex] = replacement;
                        coreSectionCodesForAutoTagging[replacementMainCoreSectionCodeIndex] = replace;
                    }
                }

                result.Add(sectionContext.Code, coreSectionCodesForAutoTagging);
            }

            return result;
        }

        [NotNull]
        private IReadOnlyCollection<(string, string)> GetCodesToReplaceWithReplacements(IAuthorSettings authorSettings)
        {
            // Four statement options are ranked, each identified by its settings property name.
            return GetCodesToReplaceWithReplacements(
                (extensionTaxPropertyName: nameof(authorSettings.IsStatementOfFinancialPositionCurrentNonCurrent), authorSettings.IsStatementOfFinancialPositionCurrentNonCurrent),
                (extensionTaxPropertyName: nameof(authorSettings.IsProfitOrLossFunction), authorSettings.IsProfitOrLossFunction),
                (extensionTaxPropertyName: nameof(authorSettings.IsOtherComprehensiveIncomeNetOfTax), authorSettings.IsOtherComprehensiveIncomeNetOfTax),
                (extensionTaxPropertyName: nameof(authorSettings.IsStatementOfCashFlowsDirect), authorSettings.IsStatementOfCashFlowsDirect));
        }

        [NotNull]
        private IReadOnlyCollection<(string, string)> GetCodesToReplaceWithReplacements(params (string extensionTaxPropertyName, bool value)[] propertyNamesWithValues)
        {
            // Both selectors of each option must exist in the constructor's selector list, or the
            // indexer throws KeyNotFoundException.
            return propertyNamesWithValues
                .Select(x => (
                    _sectionCodesBySelector[new ExtensionTax.SectionCodeSelector(x.extensionTaxPropertyName, !x.value)],
                    _sectionCodesBySelector[new ExtensionTax.SectionCodeSelector(x.extensionTaxPropertyName, x.value)]
                ))
                .ToReadOnly();
        }

        private void InitializePresentationAndDefinitionLinkbases([NotNull] ApplicationTaxonomy taxonomy)
        {
            // Single throws unless the application's presentation root has exactly one child;
            // sections are appended under the copy of that child, not under the application's own
            // tree.
            Presentation = taxonomy.Presentation.Clone();
            var presentationTree = taxonomy.Presentation.Children.Single().Clone();
            Presentation.Children.Add(presentationTree);

            foreach (var sectionContext in _sectionContexts)
            {
                // Each active section becomes an abstract node labelled in the taxonomy's
                // language, linked through both Children and ParentNode.
                var sectionNode = new TaxonomyNode
                {
                    Id = sectionContext.CreateSectionId(_extensionNamespace),
                    DisplayLabel = sectionContext.CreateSectionDisplayLabel(taxonomy.Language),
                    IsAbstract = true
                };

                sectionNode.StandardLabel = sectionNode.DisplayLabel;
                sectionNode.Name = sectionContext.CreateSectionName(ExtensionPrefix, taxonomy.Language);

                presentationTree.Children.Add(sectionNode);

                sectionNode.ParentNode = presentationTree;

                AddTaxonomyNodesToSection(taxonomy, sectionContext, sectionNode);

                // A section without declared hypercubes still gets one placeholder hypercube.
                if (sectionContext.HypercubeReferences.IsNotEmpty())
                {
                    AddDefaultSectionHypercubes(taxonomy, sectionContext, sectionNode.Id);
                }
                else
                {
                    AddEmptySectionHypercube(taxonomy, sectionContext, sectionNode.Id);
                }
            }
        }

        private static void AddTaxonomyNodesToSection([NotNull] ApplicationTaxonomy taxonomy, [NotNull] ExtensionTax.SectionContext sectionContext, [NotNull] TaxonomyNode sectionNode)
        {
            foreach (var taxonomyNodeReference in sectionContext.TaxonomyNodeReferences)
            {
                // First throws InvalidOperationException if no node with that element name belongs
                // to the referenced core section; the clone, not the found node, is attached to
                // the section.
                var taxonomyNode = FindTaxonomyNode(taxonomy, taxonomyNodeReference).Clone();

                taxonomyNode.CoreSectionCode = taxonomyNodeReference.CoreSectionCode;
                // The clone is marked non-removable and registered in the taxonomy's caches.
                taxonomyNode.IsNonRemovable = true;
                sectionNode.Children.Add(taxonomyNode);
                taxonomyNode.ParentNode = sectionNode;

                taxonomy.AddTaxonomyNodeToCaches(taxonomyNode);
            }
        }

        [NotNull]
        private static TaxonomyNode FindTaxonomyNode([NotNull] ApplicationTaxonomy taxonomy, [NotNull] ExtensionTax.TaxonomyNodeReferenceExt taxonomyNodeReference)
        {
            return taxonomy
                .GetTaxonomyNodesByElementName(taxonomyNodeReference.Name)
                .First(tn => tn.GetSectionCode() == taxonomyNodeReference.CoreSectionCode);
        }

        private void AddDefaultSectionHypercubes(
            ApplicationTaxonomy taxonomy,
            ExtensionTax.SectionContext sectionContext,
            string sectionId)
        {
            foreach (var hypercubeReference in sectionContext.HypercubeReferences)
            {
                var hypercubeNode = taxonomy.GetHypercubeByName(hypercubeReference.Name);
                var sectionHypercubeReference = new HypercubeReference(hypercubeNode, sectionId);

                // The key combines hypercube and section id; a repeated reference within one
                // section is skipped, so each pair is added once.
                if (!Definition.Hypercubes.ContainsKey(sectionHypercubeReference))
                {
                    // Dimensions are swapped for the taxonomy's extension dimensions of the same
                    // name instead of being copied from the source hypercube.
                    var definitionHypercubeNode = hypercubeNode.CloneWithoutChildren();

                    foreach (var dimensionNode in hypercubeNode.Dimensions)
                    {
                        definitionHypercubeNode.Dimensions.Add(taxonomy.GetExtensionDimensionByName(dimensionNode.Name));
                    }

                    definitionHypercubeNode.ReferenceKey = sectionHypercubeReference.ToString();
                    definitionHypercubeNode.DisplayLabel = sectionContext.CreateHypercubeDisplayLabel(taxonomy.Language);

                    Definition.Hypercubes.Add(sectionHypercubeReference, definitionHypercubeNode);
                    taxonomy.AddHypercubeBySectionId(definitionHypercubeNode, sectionId);
                }
            }
        }

        private void AddEmptySectionHypercube(
            ApplicationTaxonomy taxonomy,
            ExtensionTax.SectionContext sectionContext,
            string sectionId)
        {
            var hypercubeDisplayLabel = sectionContext.CreateHypercubeDisplayLabel(taxonomy.Language);

            // Placeholder: abstract, closed, all-conjunction, scenario context, no dimensions,
            // order 1; its name is derived from the display label and extension prefix.
            var emptySectionHypercubeNode = new HypercubeNode
            {
                ConjunctionType = HypercubeReferenceType.All,
                ContextElement = ContextElementType.Scenario,
                DisplayLabel = hypercubeDisplayLabel,
                Id = sectionContext.CreateHypercubeId(ExtensionPrefix),
                IsAbstract = true,
                IsClosed = true,
                IsUsable = true,
                Name = Common.Helpers.TaxonomyElementNameHelper.CreateNameFromLabel(hypercubeDisplayLabel, ExtensionPrefix, taxonomy.Language),
                Order = 1
            };

            // ReferenceKey is the reference's string form, as for hypercubes added by
            // AddDefaultSectionHypercubes.
            var hypercubeRef = new HypercubeReference(emptySectionHypercubeNode, sectionId);
            emptySectionHypercubeNode.ReferenceKey = hypercubeRef.ToString();

            Definition.Hypercubes.Add(hypercubeRef, emptySectionHypercubeNode);
            taxonomy.AddHypercubeBySectionId(emptySectionHypercubeNode, sectionId);
        }
    }
}

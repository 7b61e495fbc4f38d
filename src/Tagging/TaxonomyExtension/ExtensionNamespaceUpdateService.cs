/*
 * Rewrites the ids of extension section nodes when the extension namespace changes. The resulting
 * old-id to new-id map is then passed to the calculation hierarchy repository, the extension
 * hypercube cache, the taxonomy's own section-id caches and every tag's extension section id. The
 * map is built first, and the later steps index it directly. Any section id they meet that is
 * missing from the map makes the indexer throw.
 */
namespace Tagging.TaxonomyExtension
{
    #region Using Directives

    using System.Collections.Generic;
    using System.Linq;
    using System.Text.RegularExpressions;

    using Data;
    using Common.Extensions;

    using TaxonomyData;

    using EnsureThat;

    using Tagging.Contracts.TaxonomyExtension;
    using Calculations.Contracts;

    #endregion

    internal sealed class ExtensionNamespaceUpdateService : IExtensionNamespaceUpdateService
    {
        #region Fields and Properties

        private readonly IExtensionCalculationHierarchyRepository _extensionCalculationHierarchyRepository;

        #endregion

        #region Constructor

        public ExtensionNamespaceUpdateService(IExtensionCalculationHierarchyRepository extensionCalculationHierarchyRepository)
        {
            EnsureArg.IsNotNull(extensionCalculationHierarchyRepository);

            _extensionCalculationHierarchyRepository = extensionCalculationHierarchyRepository;
        }

        #endregion

        #region Implementation of IExtensionNamespaceUpdateService

        public void UpdateSectionIds(IRatDocument document, ApplicationTaxonomy taxonomy, string oldNamespace, string newNamespace)
        {
            // Must run first: the node ids are changed here and the map is returned for all later
            // steps.
            var newSectionIdsByOld = UpdatePresentationSectionIds(taxonomy, oldNamespace, newNamespace);

            UpdateTaxonomyCaches(taxonomy, newSectionIdsByOld);

            UpdateExtensionSectionIdInTags(document, newSectionIdsByOld);
        }

        #endregion

        #region Helpers

        private static IDictionary<string, string> UpdatePresentationSectionIds(ApplicationTaxonomy taxonomy, string oldNamespace, string newNamespace)
        {
            var newSectionIdsByOld = new Dictionary<string, string>();

            // The pattern is anchored at the start, matches the escaped old namespace plus any run
            // of slashes, and requires one slash to follow. With old namespace "ns" and new
            // namespace "new", "ns/S1" becomes "new/S1" and "ns//S1" becomes "new/S1". Ids that do
            // not start with "ns" followed by a slash are left as they are.
            var regEx = new Regex("^" + Regex.Escape(oldNamespace) + @"/*(?=/)", RegexOptions.Compiled);
            foreach (var taxonomyNode in taxonomy.ExtensionSectionNodes)
            {
                var originalSectionId = taxonomyNode.Id;
                taxonomyNode.Id = regEx.Replace(taxonomyNode.Id, newNamespace);

                // Dictionary.Add throws ArgumentException if two section nodes had the same
                // original id.
                newSectionIdsByOld.Add(originalSectionId, taxonomyNode.Id);
            }

            return newSectionIdsByOld;
        }

        /// <summary>
        /// Updates all taxonomy caches using the new section ids.
        /// </summary>
        private void UpdateTaxonomyCaches(ApplicationTaxonomy taxonomy, IDictionary<string, string> newSectionIdsByOld)
        {
            // The repository, the hypercube cache and the taxonomy all receive the same map built
            // from the section nodes.
            _extensionCalculationHierarchyRepository.UpdateCalculationSectionIds(newSectionIdsByOld);

            UpdateExtensionHypercubeCache(taxonomy.ExtensionTaxonomy, newSectionIdsByOld);

            taxonomy.UpdateSectionIds(newSectionIdsByOld);
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("ReSharper", "PossibleMultipleEnumeration")]
        private static void UpdateExtensionHypercubeCache(ExtensionTaxonomy extensionTaxonomy, IDictionary<string, string> newSectionIdsByOld)
        {
            // The snapshot lets the loop remove and re-add entries in the same collection it is
            // iterating.
            foreach (var (hypercubeKey, hypercube) in extensionTaxonomy.Definition.Hypercubes.ToList())
            {
                // The role id is part of the key, so a new key is built from the mapped id. Every
                // hypercube's role id must be an extension section id, or the indexer throws
                // KeyNotFoundException.
                var newHypercubeKey = new HypercubeReference(hypercube, newSectionIdsByOld[hypercubeKey.HypercubeRoleId]);
                // Keeps the node's own ReferenceKey string consistent with its new cache key.
                hypercube.ReferenceKey = newHypercubeKey.ToString();

                extensionTaxonomy.Definition.Hypercubes.Remove(hypercubeKey);
                extensionTaxonomy.Definition.Hypercubes.Add(newHypercubeKey, hypercube);
            }
        }

        private static void UpdateExtensionSectionIdInTags(IRatDocument document, IDictionary<string, string> newSectionIdsByOld)
        {
            var xbrlTags = document.XbrlTags.Items;
            foreach (var xbrlTag in xbrlTags)
            {
                // Every tag must carry an extension section id present in the map; otherwise the
                // indexer throws.
                xbrlTag.ExtensionSectionNodeId = newSectionIdsByOld[xbrlTag.ExtensionSectionNodeId];
            }
        }

        #endregion
    }
}

/*
 * Copies labels from the core application taxonomy onto a loaded extension taxonomy, and registers
 * the extension's hypercubes and nodes in the core taxonomy's caches. SynchronizeLabels handles
 * domains and dimensions first, matching each by name. It then walks every section under the
 * presentation node: it builds the section labels from the section context, labels and registers
 * that section's hypercubes, and then relabels and caches each node of the section. A node takes
 * core labels only when it carries a core section code and a core node with the same element name
 * has that section code.
 */
using System.Linq;
using JetBrains.Annotations;
using Common.Extensions;
using Data;
using Services.Serialization.Contracts.TaxonomyLoading;
using SuccincT.Options;
using TaxonomyData;

namespace Services.Serialization.TaxonomyLoading
{
    [UsedImplicitly]
    internal sealed class ExtensionTaxonomySynchronizationService : IExtensionTaxonomySynchronizationService
    {
        public void SynchronizeLabels(ExtensionTaxonomy extensionTaxonomy, ApplicationTaxonomy taxonomy)
        {
            SynchronizeDomains(taxonomy, extensionTaxonomy);
            SynchronizeDimensions(taxonomy, extensionTaxonomy);
            foreach (TaxonomyNode sectionNode in extensionTaxonomy.PresentationNode.Children)
            {
                var sectionContext = extensionTaxonomy.FindSectionContext(sectionNode.GetSectionCode());
                sectionNode.DisplayLabel = sectionContext.CreateSectionDisplayLabel(taxonomy.Language);
                // The standard label is set to the same text as the display label.
                sectionNode.StandardLabel = sectionNode.DisplayLabel;
                SynchronizeHypercubes(taxonomy, extensionTaxonomy, sectionNode, sectionContext);
                SynchronizeTaxonomyNodes(taxonomy, sectionNode);
            }
        }

        private static void SynchronizeDomains(ApplicationTaxonomy taxonomy, ExtensionTaxonomy extensionTaxonomy)
        {
            // ToDictionary throws on a repeated key, so this relies on the source yielding each
            // name only once.
            var coreDomains = taxonomy.Definition.GetDomainMemberNodesUniqueByName().ToDictionary(d => d.Name);
            foreach (var extensionDomain in extensionTaxonomy.Definition.GetUniqueDomainMemberNodes())
            {
                IDomainMemberNode coreDomain;
                // An extension domain with no core domain of the same name keeps its own label.
                if (coreDomains.TryGetValue(extensionDomain.Name, out coreDomain))
                {
                    extensionDomain.DisplayLabel = coreDomain.DisplayLabel;
                }
            }
        }

        private static void SynchronizeDimensions(ApplicationTaxonomy taxonomy, ExtensionTaxonomy extensionTaxonomy)
        {
            var coreDimensions = taxonomy.Definition.GetDimensionNodesUniqueByName().ToDictionary(d => d.Name);
            foreach (var extensionDimension in extensionTaxonomy.Definition.GetUniqueDimensionNodes())
            {
                IDimensionNode coreDimension;
                // As with domains, an unmatched dimension keeps its own label.
                if (coreDimensions.TryGetValue(extensionDimension.Name, out coreDimension))
                {
                    extensionDimension.DisplayLabel = coreDimension.DisplayLabel;
                }
            }
        }

        private static void SynchronizeHypercubes(ApplicationTaxonomy taxonomy, ExtensionTaxonomy extensionTaxonomy, TaxonomyNode sectionNode, Data.ExtensionTax.SectionContext sectionContext)
        {
            // The hypercubes come from the extension definition; each is registered in the core
            // taxonomy under the section id.
            var extensionHypercubes = extensionTaxonomy.Definition.GetHypercubeNodesBySectionId(sectionNode.Id);
            foreach (var hypercube in extensionHypercubes)
            {
                // Every hypercube of the section gets the same label text, built from the section
                // context.
                hypercube.DisplayLabel = sectionContext.CreateHypercubeDisplayLabel(taxonomy.Language);
                // The hypercube is registered under the section id before the cache is updated
                // from it.
                taxonomy.AddHypercubeBySectionId(hypercube, sectionNode.Id);
                taxonomy.UpdateHypercubeCache(hypercube);
            }
        }

        private static void SynchronizeTaxonomyNodes(ApplicationTaxonomy taxonomy, TaxonomyNode sectionNode)
        {
            foreach (var extensionTaxonomyNode in sectionNode.GetAllChildNodesIncludingRoot())
            {
                var coreTaxonomyNode = TryFindCoreTaxonomyNode(taxonomy, extensionTaxonomyNode);
                TaxonomyNode childNode;
                if (coreTaxonomyNode.Match(out childNode))
                {
                    // The node leaves the caches before its labels are overwritten and is re-added
                    // below, so the cached entry reflects the copied labels.
                    taxonomy.RemoveTaxonomyNodeFromCaches(extensionTaxonomyNode);

                    extensionTaxonomyNode.DisplayLabel = childNode.DisplayLabel;
                    extensionTaxonomyNode.StandardLabel = childNode.StandardLabel;
                    extensionTaxonomyNode.DocumentationLabel = childNode.DocumentationLabel;
                }

                // This runs for matched and unmatched nodes alike, so every node of the section
                // ends up cached.
                taxonomy.AddTaxonomyNodeToCaches(extensionTaxonomyNode);
            }
        }

        /// <summary>
        /// Returns None when the node has no core section code or no core node matches. For
        /// example, a node named X with core section code A, and core nodes named X in sections B
        /// and A, resolves to the one in A.
        /// </summary>
        private static SuccincT.Options.Option<TaxonomyNode> TryFindCoreTaxonomyNode(ApplicationTaxonomy taxonomy, TaxonomyNode extensionTaxonomyNode)
        {
            string coreSectionCode;
            return 
                extensionTaxonomyNode.CoreSectionCode.Match(out coreSectionCode)
                    ? taxonomy.GetTaxonomyNodesByElementName(extensionTaxonomyNode.Name).TryFirst(tn => tn.GetSectionCode() == coreSectionCode)
                    : SuccincT.Options.Option<TaxonomyNode>.None();
        }
    }
}

/*
 * Removes the calculation nodes tied to an extension taxonomy element once no tag in the document
 * still uses that element in that extension section. The tag-based entry point resolves each tag
 * to its extension taxonomy node and passes it to the node-based entry point, which does the
 * removal. A removed node's children are moved into the section's top-level list. The node is then
 * dropped from its collection and from the repository caches, and a calculation section left empty
 * is deleted as well.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Data;
using Calculations.Contracts.Models;
using Calculations.Contracts.Services;
using Calculations.Repositories;
using Common.Extensions;
using EnsureThat;
using Services.Contracts;
using TaxonomyData;
using SuccincT.Options;

namespace Calculations.Services
{
    internal sealed class ExtensionCalculationNodeRemovalService : IExtensionCalculationNodeRemovalService
    {
        private readonly IExtensionCalculationHierarchyRepository _extensionCalculationHierarchyRepository;
        private readonly IDocumentTaxonomyFinder _documentTaxonomyFinder;

        public ExtensionCalculationNodeRemovalService(IExtensionCalculationHierarchyRepository extensionCalculationHierarchyRepository,
            IDocumentTaxonomyFinder documentTaxonomyFinder)
        {
            Ensure.That(extensionCalculationHierarchyRepository, nameof(extensionCalculationHierarchyRepository)).IsNotNull();
            Ensure.That(documentTaxonomyFinder, nameof(documentTaxonomyFinder)).IsNotNull();
            _extensionCalculationHierarchyRepository = extensionCalculationHierarchyRepository;
            _documentTaxonomyFinder = documentTaxonomyFinder;
        }

        /// <summary>
        /// Does nothing when the document has no taxonomy or its taxonomy does not support
        /// extensions; tags with no matching extension node are skipped.
        /// </summary>
        public void RemoveCalculationNodesIfNeeded(IRatDocument document, IReadOnlyCollection<IXbrlTag> tags)
        {
            if (!_documentTaxonomyFinder.TryGetTaxonomy(document).Match(out ApplicationTaxonomy taxonomy) || !taxonomy.IsTaxonomyExtensionSupported)
            {
                return;
            }

            foreach (IXbrlTag tag in tags)
            {
                if (TryFindExtensionTaxonomyNode(taxonomy, tag).Match(out TaxonomyNode taxonomyNode))
                {
                    RemoveCalculationNodesIfNeeded(document, taxonomyNode);
                }
            }
        }

        public void RemoveCalculationNodesIfNeeded(IRatDocument document, TaxonomyNode extensionTaxonomyNode)
        {
            // The section node's id keys both the tag check and the repository lookup.
            string extensionSectionId = extensionTaxonomyNode.GetSectionNode().Id;

            // Stops early while any tag with this element name still sits in this extension
            // section, or when the repository holds no calculation nodes for this section and
            // name.
            if (GetTagsByElementName(document, extensionTaxonomyNode.Name).Any(t => t.ExtensionSectionNodeId == extensionSectionId)
                || !_extensionCalculationHierarchyRepository.TryGetCalculationNodes(extensionSectionId, extensionTaxonomyNode.Name, out IReadOnlyList<CalculationNode> calculationNodesToRemove))
            {
                return;
            }

            CalculationSection calculationSection = _extensionCalculationHierarchyRepository.FindCalculationSection(extensionSectionId);

            foreach (CalculationNode calculationNode in calculationNodesToRemove)
            {
                // Root nodes live directly in the section's list; other nodes live in their
                // parent's children.
                ObservableCollection<CalculationNode> calculationNodes = calculationNode.ParentNode == null
                    ? calculationSection.Calculations
                    : calculationNode.ParentNode.Children;
                
                // Children go into the top-level list right after the first node of the removed
                // node's path, keeping their order; e.g. with that node at index 2 and two
                // children, they land at indexes 3 and 4.
                if (calculationNode.Children.Any()) {
                    int indexAtPath = calculationSection.Calculations.IndexOf(calculationNode.GetPath().First());
                    for (int i = 1; i <= calculationNode.Children.Count; ++i)
                    {
                        calculationSection.Calculations.Insert(indexAtPath + i, calculationNode.Children[i-1]);
                    }
                }

                calculationNodes.Remove(calculationNode);
                _extensionCalculationHierarchyRepository.RemoveFromCaches(calculationNode);
            }

            // A section left with no calculations is removed from the hierarchy and from the
            // section cache.
            if (calculationSection.Calculations.Any())
            {
                return;
            }

            _extensionCalculationHierarchyRepository.CalculationHierarchy.CalculationSections.Remove(calculationSection);
            _extensionCalculationHierarchyRepository.RemoveFromSectionCache(calculationSection);
        }

        private static IEnumerable<IXbrlTag> GetTagsByElementName(IRatDocument document, string factName) =>
            document.XbrlTags.GetFactsByElementName(factName).OfType<IXbrlTag>();

        /// <summary>
        /// Tags from manually created nodes never map to an extension node; otherwise the first
        /// node with the tag's element name inside the tag's extension section is taken.
        /// </summary>
        private static Option<TaxonomyNode> TryFindExtensionTaxonomyNode(ApplicationTaxonomy taxonomy, IXbrlTag tag) =>
            tag.IsFromManuallyCreatedNode
                ? Option<TaxonomyNode>.None()
                : taxonomy
                    .GetExtensionTaxonomyNodesByElementName(tag.ElementName)
                    .TryFirst(tn => tn.GetSectionNode().Id == tag.ExtensionSectionNodeId);
    }
}

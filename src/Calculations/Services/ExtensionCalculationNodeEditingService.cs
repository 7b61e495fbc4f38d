/*
 * Updates existing extension calculation nodes after a taxonomy node is edited. It finds nodes by
 * the old node's section id and name, and does nothing if none are stored. Each found node takes
 * the new node's standard label and id, and its element name changes only when it differs.
 */
using Calculations.Contracts;
using Calculations.Contracts.Services;
using Calculations.Repositories;
using EnsureThat;
using TaxonomyData;

using static EnsureThat.Ensure;
using static SuccincT.Options.OptionExtensionsForOption;

namespace Calculations.Services
{
    internal sealed class ExtensionCalculationNodeEditingService : IExtensionCalculationNodeEditingService
    {
        private readonly Repositories.IExtensionCalculationHierarchyRepository _extensionCalculationHierarchyRepository;

        public ExtensionCalculationNodeEditingService(Repositories.IExtensionCalculationHierarchyRepository extensionCalculationHierarchyRepository)
        {
            Ensure.That(extensionCalculationHierarchyRepository, nameof(extensionCalculationHierarchyRepository)).IsNotNull();

            _extensionCalculationHierarchyRepository = extensionCalculationHierarchyRepository;
        }

        public void EditCalculationNodes(TaxonomyNode oldTaxonomyNode, TaxonomyNode newTaxonomyNode)
        {
            var sectionNodeId = oldTaxonomyNode.GetSectionNode().Id;
            if (!_extensionCalculationHierarchyRepository.TryGetCalculationNodes(sectionNodeId, oldTaxonomyNode.Name, out var calculationNodes))
            {
                return;
            }

            foreach (var calculationNode in calculationNodes)
            {
                calculationNode.Label = newTaxonomyNode.StandardLabel;
                calculationNode.SourceId = newTaxonomyNode.Id;
                // The node leaves the value cache before Value changes and rejoins it afterwards,
                // so the cache entry follows the new name. When the name is unchanged, the cache
                // is left alone.
                if (calculationNode.Value != newTaxonomyNode.Name)
                {
                    _extensionCalculationHierarchyRepository.RemoveFromValueCache(calculationNode);
                    calculationNode.Value = newTaxonomyNode.Name;
                    _extensionCalculationHierarchyRepository.AddToValueCache(calculationNode);
                }
            }
        }
    }
}

/*
 * Declares how core taxonomy nodes are mapped into extension sections while tagging. It decides
 * whether a node may be tagged for an operation, whether it can be mapped to the current section
 * and whether to go on after a warning. It also restores, maps or removes nodes based on tags.
 */
namespace Tagging.Contracts.TaxonomyExtension
{
    using System.Collections.Generic;

    using Data;
    using Data.Enums;

    using TaxonomyData;

    public interface ICoreToExtensionTaxonomyNodeMappingService
    {
        bool CanTagAccordingToCurrentlyTaggingControlState(
            ApplicationTaxonomy taxonomy,
            TaxonomyNode taxonomyNode,
            TaggingOperation operation);

        bool CanCoreNodeBeMappedToCurrentSection(ApplicationTaxonomy taxonomy, TaxonomyNode taxonomyNode);

        bool ShouldContinueTagOperationAfterWarningMessage(TaxonomyNode taxonomyNode, TaggingOperation operation);

        void RestoreTaxonomyNodesFromTags(IEnumerable<IXbrlTag> tags);

        void TryMapTaxonomyNode(TaxonomyNode taxonomyNode);

        void TryRemoveTaxonomyNodes(IReadOnlyCollection<IXbrlTag> tags);
    }
}

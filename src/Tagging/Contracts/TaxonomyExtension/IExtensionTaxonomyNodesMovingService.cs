/*
 * Declares moving a taxonomy node to a target parent taxonomy node.
 */
namespace Tagging.Contracts.TaxonomyExtension
{
    using Data;

    using TaxonomyData;

    public interface IExtensionTaxonomyNodesMovingService
    {
        void MoveTaxonomyNodes(TaxonomyNode taxonomyNode, TaxonomyNode targetParentTaxonomyNode);
    }
}

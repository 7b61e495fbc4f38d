/*
 * Public contract for checking that a dimension or domain node may be renamed or deleted, and for
 * removing either kind.
 */
using TaxonomyData;

namespace GalveRia.TaxonomyExtension
{
    public interface IDefinitionNodeManagingService
    {
        bool CanUpdateDimensionNode(IDimensionNode dimension);

        bool CanUpdateDomainNode(DomainMemberNode domain);

        void TryRemoveDimensionNode(IDimensionNode dimension);

        void TryRemoveDomainMemberNode(DomainMemberNode domain);
    }
}

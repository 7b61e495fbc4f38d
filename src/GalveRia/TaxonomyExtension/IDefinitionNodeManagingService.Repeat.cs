/*
 * Internal contract for checking whether dimension and domain nodes may change and for attempting
 * their removal.
 */
using TaxonomyData;

namespace GalveRia.TaxonomyExtension
{
  internal interface IDefinitionNodeManagingService
  {
    bool CanUpdateDimensionNode(IDimensionNode dimension);

    bool CanUpdateDomainNode(DomainMemberNode domain);

    void TryRemoveDimensionNode(IDimensionNode dimension);

    void TryRemoveDomainMemberNode(DomainMemberNode domain);
  }
}

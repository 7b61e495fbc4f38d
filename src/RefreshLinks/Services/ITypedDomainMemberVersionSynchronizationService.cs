/*
 * Binds IVersionSynchronizationService to the typed domain items repository and item type as one
 * named type.
 */
using Data;
using Data.Interfaces;

namespace RefreshLinks.Services
{
    internal interface ITypedDomainMemberVersionSynchronizationService : IVersionSynchronizationService<ITypedDomainItemsRepository, ITypedDomainItem>
    {
    }
}

/*
 * Binds the shared add, remove and update synchronization of VersionSynchronizationServiceBase to
 * typed domain items and their repository, adding no behavior beyond passing the factory the base
 * uses for cloning.
 */
using Data;
using Data.Interfaces;

namespace RefreshLinks.Services
{
    internal sealed class TypedDomainMemberVersionSynchronizationService : VersionSynchronizationServiceBase<ITypedDomainItemsRepository, ITypedDomainItem>, ITypedDomainMemberVersionSynchronizationService
    {
        public TypedDomainMemberVersionSynchronizationService(ITypedDomainItemFactory typedDomainItemFactory) : base(typedDomainItemFactory)
        {
        }
    }
}

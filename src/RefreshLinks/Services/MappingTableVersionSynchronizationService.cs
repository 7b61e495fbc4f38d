/*
 * Provides version synchronization for mapping tables by closing the generic base over their
 * repository and type, then passing it the factory.
 */
using Common;
using Data;
using Data.Interfaces;

namespace RefreshLinks.Services
{
    internal sealed class MappingTableVersionSynchronizationService
        : VersionSynchronizationServiceBase<IRepository<MappingTable>, MappingTable>,
                IMappingTableVersionSynchronizationService
    {
        public MappingTableVersionSynchronizationService(IMappingTableFactory mappingTableFactory)
            : base(mappingTableFactory)
        {
        }
    }
}

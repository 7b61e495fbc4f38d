/*
 * Binds IVersionSynchronizationService to the MappingTable repository and MappingTable as one
 * named type.
 */
using Common;
using Data;

namespace RefreshLinks.Services
{
    internal interface IMappingTableVersionSynchronizationService : IVersionSynchronizationService<IRepository<MappingTable>, MappingTable>
    {
    }
}

/*
 * Provides version synchronization for generic data connections by closing the generic base over
 * their repository and item type, then passing it the connection factory.
 */
using Common;
using DataAdaptors.Common.Contracts;

namespace RefreshLinks.Services
{
    internal sealed class DataConnectionVersionSynchronizationService
        : VersionSynchronizationServiceBase<IRepository<IGenericDataConnection>, IGenericDataConnection>,
                    IDataConnectionVersionSynchronizationService
    {
        public DataConnectionVersionSynchronizationService(IGenericDataConnectionFactory genericDataConnectionFactory)
            : base(genericDataConnectionFactory)
        {
        }
    }
}

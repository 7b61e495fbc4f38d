/*
 * Binds IVersionSynchronizationService to a generic data connection repository and its connection
 * type as one named type.
 */
using Common;
using DataAdaptors.Common.Contracts;

namespace RefreshLinks.Services
{
    internal interface IDataConnectionVersionSynchronizationService : IVersionSynchronizationService<IRepository<IGenericDataConnection>, IGenericDataConnection>
    {
    }
}

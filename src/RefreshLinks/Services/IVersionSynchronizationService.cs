/*
 * Compares two repositories of the same entity type against a version change and reports one
 * result item per synchronized entity. TRepository is contravariant.
 */
using System.Collections.Generic;
using Common;
using RefreshLinks.Contracts;

namespace RefreshLinks.Services
{
    internal interface IVersionSynchronizationService<in TRepository, TEntity>
        where TRepository : class, IRepository<TEntity>
        where TEntity : IIdentity
    {
        IReadOnlyCollection<SynchronizationResultItem> Synchronize(TRepository source, TRepository destination, VersionChangeResult versionChangeResult);
    }
}

/*
 * Repository of entities identified by Id. It supports adding, removal by entity or by id, update,
 * bulk variants and id lookups. Find and TryFind both look up by id; how each treats a missing id
 * is up to the implementation. TId is input-only, so the id type parameter is contravariant.
 */
#region Usings

using System.Collections.Generic;

#endregion

namespace Common
{
    public interface IRepository<TEntity, in TId> where TEntity : IIdentity<TId>
    {
        IReadOnlyCollection<TEntity> Items { get; }

        void Add(TEntity item);

        void AddRange(IEnumerable<TEntity> items);

        void Remove(TId id);

        void Remove(TEntity item);

        void RemoveRange(IEnumerable<TEntity> items);

        void RemoveRange(IEnumerable<TId> ids);

        void Update(TEntity item);

        void Clear();

        TEntity Find(TId id);

        TEntity TryFind(TId id);

        bool Contains(TId id);

        bool IsEmpty { get; }
    }

    /// <summary>
    /// Repository of entities keyed by a Guid.
    /// </summary>
    public interface IRepository<TEntity> : IRepository<TEntity, System.Guid> where TEntity : IIdentity
    {
    }
}

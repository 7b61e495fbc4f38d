/*
 * Keeps entities in memory in an indexed collection with one index on the entity Id, which backs
 * every lookup by Id. Removing or finding by Id goes through Find, which throws when the Id is
 * absent, while TryFind returns null. The one-parameter class fixes the Id type to Guid.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using EnsureThat;

namespace Common
{
    public class GenericInMemoryRepository<TEntity> : GenericInMemoryRepository<TEntity, Guid>, IRepository<TEntity>
        where TEntity : class, IIdentity
    {
    }

    public class GenericInMemoryRepository<TEntity, TId> : IRepository<TEntity, TId>
        where TEntity : class, IIdentity<TId>
    {
        /// <summary>
        /// This is static and generated anew each run, so all repository instances of one closed
        /// generic type share one index key.
        /// </summary>
        private static readonly Guid EntitiesByIdIndexId = Guid.NewGuid();

        private readonly Collections.IIndexedCollection<TEntity> _items = new Collections.IndexedCollection<TEntity>();

        public GenericInMemoryRepository()
        {
            _items.CreateIndex(EntitiesByIdIndexId, e => e.Id, Collections.ObjectIndexType.Dictionary);
        }

        public IReadOnlyCollection<TEntity> Items => this._items.GetItems();

        public virtual void Add(TEntity item)
        {
            Ensure.That(item, nameof(item)).IsNotNull();

            this._items.Add(item);
        }

        public virtual void AddRange(IEnumerable<TEntity> items)
        {
            Ensure.That(items, nameof(items)).IsNotNull();

            this._items.AddRange(items);
        }

        public virtual void Remove(TId id)
        {
            TEntity item = this.Find(id);
            // An unknown id throws from Find before anything is removed.
            this._items.Remove(item);
        }

        public virtual void Remove(TEntity item)
        {
            Ensure.That(item, nameof(item)).IsNotNull();

            this._items.Remove(item);
        }

        public virtual void RemoveRange(IEnumerable<TEntity> items)
        {
            Ensure.That(items, nameof(items)).IsNotNull();

            this._items.RemoveRange(items);
        }

        public virtual void RemoveRange(IEnumerable<TId> ids)
        {
            Ensure.That(ids, nameof(ids)).IsNotNull();

            // Select is lazy, so Find runs for each id only as RemoveRange passes the sequence on,
            // and an unknown id throws at that point.
            var items = ids.Select(this.Find);
            this.RemoveRange(items);
        }

        public virtual void Update(TEntity item)
        {
            Ensure.That(item, nameof(item)).IsNotNull();

            this.Remove(item);
            this.Add(item);
        }

        public virtual void Clear()
        {
            this._items.Clear();
        }

        public virtual TEntity Find(TId id)
        {
            TEntity item = this.TryFind(id);

            if (item == null)
            {
                throw new InvalidOperationException(string.Format("Item not found: {0}", id));
            }

            return item;
        }

        public virtual TEntity TryFind(TId id)
        {
            // Find treats a null result from this lookup as not found.
            return _items.GetItem(EntitiesByIdIndexId, id);
        }

        public virtual bool Contains(TId id)
        {
            return this.TryFind(id) != null;
        }

        public bool IsEmpty => !_items.GetItems().Any();
    }
}

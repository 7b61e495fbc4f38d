/*
 * Carries out a change result against a destination repository, pulling new content from a source
 * repository of the same kind. Synchronize turns the added, removed and updated lists into three
 * lazy sequences of per-item results and concatenates them. Each item is checked by Id: added
 * items are found in the source and cloned through the factory, removed items are taken out of the
 * destination, and updates combine both steps. Missing Ids come back as Error entries rather than
 * exceptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using Common.Extensions;
using EnsureThat;
using RefreshLinks.Contracts;

namespace RefreshLinks.Services
{
    internal abstract class VersionSynchronizationServiceBase<TRepository, TEntity> : IVersionSynchronizationService<TRepository, TEntity> where TRepository : class, IRepository<TEntity> where TEntity : IIdentity
    {
        /// <summary>
        /// Used only by CloneItem, so every item that reaches the destination through an add or
        /// update is the factory's clone of the instance the source holds.
        /// </summary>
        private readonly IFactory<TEntity> _factory;

        protected VersionSynchronizationServiceBase(IFactory<TEntity> factory)
        {
            Ensure.That(factory, "factory").IsNotNull();

            _factory = factory;
        }

        public virtual IReadOnlyCollection<SynchronizationResultItem> Synchronize(TRepository source, TRepository destination, VersionChangeResult versionChangeResult)
        {
            Ensure.That(source, "source").IsNotNull();
            Ensure.That(destination, "destination").IsNotNull();
            Ensure.That(versionChangeResult, "versionChangeResult").IsNotNull();

            // These Select queries are deferred, so no repository changes until the concatenated
            // sequence is enumerated. At that point adds run first, removes next and updates last,
            // because that is the Concat order.
            var addedResults = AddItems(versionChangeResult.AddedItems, source, destination);
            var removedResults = RemoveItems(versionChangeResult.RemovedItems, destination);
            var updatedResults = UpdateItems(versionChangeResult.UpdatedItems, source, destination);

            return addedResults.Concat(removedResults).Concat(updatedResults).ToReadOnly();
        }

        private IEnumerable<SynchronizationResultItem> AddItems(IEnumerable<IVersionable> items, TRepository source, TRepository destination)
        {
            return items.Select(item => AddItem(item, source, destination));
        }

        private SynchronizationResultItem AddItem(IIdentity item, TRepository source, TRepository destination)
        {
            // An item listed as added but missing from the source is reported as Error instead of
            // throwing.
            if (!source.Contains(item.Id))
            {
                return new SynchronizationResultItem(item, SynchronizationAction.Add, SynchronizationResult.Error);
            }

            // The result records the item from the change list, but what goes into the destination
            // is built from the instance the source holds under that Id.
            var clone = CloneItem(item.Id, source);

            destination.Add(clone);

            return new SynchronizationResultItem(item, SynchronizationAction.Add, SynchronizationResult.Success);
        }

        private TEntity CloneItem(Guid itemId, TRepository repository)
        {
            var item = repository.Find(itemId);

            return _factory.Clone(item);
        }

        private static IEnumerable<SynchronizationResultItem> RemoveItems(IEnumerable<IVersionable> items, TRepository repository)
        {
            return items.Select(item => RemoveItem(item, repository));
        }

        private static SynchronizationResultItem RemoveItem(IIdentity item, TRepository repository)
        {
            // Removing an item the destination does not hold is an Error result, not an exception.
            if (!repository.Contains(item.Id))
            {
                return new SynchronizationResultItem(item, SynchronizationAction.Remove,
                    SynchronizationResult.Error);
            }

            // Find fetches the instance the repository itself holds, so removal works even when
            // the change list carries a different object with the same Id.
            repository.Remove(repository.Find(item.Id));

            return new SynchronizationResultItem(item, SynchronizationAction.Remove,
                SynchronizationResult.Success);
        }
        
        private IEnumerable<SynchronizationResultItem> UpdateItems(IEnumerable<IVersionable> items, TRepository source, TRepository destination)
        {
            return items.Select(item => UpdateItem(item, source, destination));
        }

        /// <summary>
        /// An update is a remove followed by an add of a fresh clone. If the remove fails because
        /// the item is absent, the add still runs, so the item ends up added although Update
        /// reports Error.
        /// </summary>
        private SynchronizationResultItem UpdateItem(IIdentity item, TRepository source, TRepository destination)
        {
            // Remove runs before add within this method. If the source no longer has the Id, the
            // remove still succeeds and the add returns Error, so the item is left missing from
            // the destination.
            var removingResult = RemoveItem(item, destination);
            var addingResult = AddItem(item, source, destination);

            return new SynchronizationResultItem(item, SynchronizationAction.Update, GetUpdatingStatus(removingResult, addingResult));
        }

        /// <summary>
        /// Succeeds only when both halves succeed. For example, remove Error and add Success
        /// gives Error.
        /// </summary>
        private static SynchronizationResult GetUpdatingStatus(SynchronizationResultItem removingResult, SynchronizationResultItem addingResult)
        {
            return removingResult.Result == SynchronizationResult.Success &&
                   addingResult.Result == SynchronizationResult.Success
                ? SynchronizationResult.Success
                : SynchronizationResult.Error;
        }
    }

    /// <summary>
    /// Fixes the repository type to IRepository&lt;TEntity&gt;, so a subclass names only the entity
    /// type and works against the general repository interface.
    /// </summary>
    internal abstract class VersionSynchronizationServiceBase<TEntity> : VersionSynchronizationServiceBase<IRepository<TEntity>, TEntity> where TEntity : IIdentity
    {
        protected VersionSynchronizationServiceBase(IFactory<TEntity> factory) : base(factory)
        {
        }
    }
}

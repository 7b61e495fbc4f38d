#region Using Directives

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Common;
using Common.Collections;
using Data.Enums;
using EnsureThat;

#endregion

namespace Data
{
    /// <summary>
    /// Base class for all components that are managing content inside document
    /// </summary>
    /// <typeparam name="T">Type of item that will be stored in the repository</typeparam>
    public abstract class DocumentDataRepositoryBase<T>
    {
        /// <summary>
        /// Items scheduled for add but not yet saved. This is the live set, not a copy.
        /// </summary>
        public IReadOnlyCollection<T> AddedButNotSavedItems => _itemsToAdd;

        #region Private Fields

        private readonly HashSet<T> _itemsToAdd;
        private readonly ISet<T> _itemsToUpdate;
        private readonly ISet<T> _itemsToRemove;

        /// <summary>
        /// Holds an InterlockedValueState that marks whether a save, a search or nothing is in
        /// progress. It is read by busy-wait loops.
        /// </summary>
        private int _interlockedValue;

        private readonly object _stateLock = new object();

        private int _searchCount;

        #endregion

        #region Protected Fields

        protected readonly IIndexedCollection<T> ItemCollection;
        #endregion

        #region Constructor(s)

        // Constructor must be protected - requires creation of child class for addition of indexes.
        protected DocumentDataRepositoryBase()
        {
            _itemsToAdd = new HashSet<T>();
            _itemsToUpdate = new HashSet<T>();
            _itemsToRemove = new HashSet<T>();
            ItemCollection = new IndexedCollection<T>();
        }

        #endregion

        #region Protected Methods

        protected void ScheduleAdd(T itemToAdd)
        {
            if (!_itemsToAdd.Contains(itemToAdd))
            {
                _itemsToAdd.Add(itemToAdd);
            }
        }

        protected void ScheduleAdd(IEnumerable<T> itemsToAdd)
        {
            foreach (var itemToAdd in itemsToAdd.Where(i => !_itemsToAdd.Contains(i)))
            {
                if (!_itemsToAdd.Contains(itemToAdd))
                {
                    _itemsToAdd.Add(itemToAdd);
                }
            }
        }

        protected void ScheduleUpdate(T itemToUpdate)
        {
            if (!_itemsToUpdate.Contains(itemToUpdate))
            {
                _itemsToUpdate.Add(itemToUpdate);
            }
        }

        protected void ScheduleRemove(T itemToRemove)
        {
            if (!_itemsToRemove.Contains(itemToRemove))
            {
                _itemsToRemove.Add(itemToRemove);
            }
        }

        protected void ScheduleRemove(IEnumerable<T> itemsToRemove)
        {
            foreach (var item in itemsToRemove.Where(i => !_itemsToRemove.Contains(i)))
            {
                if (!_itemsToRemove.Contains(item))
                {
                    _itemsToRemove.Add(item);
                }
            }
        }

        /// <summary>
        /// All reads go through PerformSearchSafely so they wait while a save is in progress.
        /// </summary>
        protected T GetItemSafely<TKey>(Guid indexId, TKey key)
        {
            return PerformSearchSafely(() => ItemCollection.GetItem(indexId, key));
        }

        protected IReadOnlyCollection<T> GetItemsSafely()
        {
            return PerformSearchSafely(() => ItemCollection.GetItems());
        }

        protected IReadOnlyCollection<T> GetItemsSafely<TKey>(Guid indexId, TKey key)
        {
            return PerformSearchSafely(() => ItemCollection.GetItems(indexId, key));
        }

        #endregion

        #region Protected Methods - Virtual

        /// <summary>
        /// Spins until no search or save holds the context, then marks Save. The check and the
        /// exchange happen together under a lock, so only one caller can pass the check.
        /// </summary>
        protected virtual void SaveChanges()
        {
            // Return only when data and operation is not used by other resources.
            while (true)
            {
                lock (_stateLock)
                {
                    if (_interlockedValue == (int) InterlockedValueState.FreeContext)
                    {
                        Interlocked.Exchange(ref _interlockedValue, (int) InterlockedValueState.Save);
                        break;
                    }
                }
            }

            // Order is update, remove, add, so an item both updated and removed in one batch ends
            // up removed.
            UpdateExistingItems();

            RemoveOldItems();

            AddNewItems();

            Interlocked.Exchange(ref _interlockedValue, (int) InterlockedValueState.FreeContext);
        }

        protected virtual void OnItemsAdded(IEnumerable<T> addedItems)
        { }

        protected virtual void OnItemsUpdated(IEnumerable<T> updatedItems)
        { }

        protected virtual void OnItemsRemoved(IEnumerable<T> removedItems)
        { }

        #endregion

        /// <summary>
        /// Cancels a pending add. Items already in ItemCollection are untouched.
        /// </summary>
        protected void RemoveFromAddedButNotSavedItems(T itemToRemove)
        {
            _itemsToAdd.Remove(itemToRemove);
        }

        #region Private Methods

        private void AddNewItems()
        {
            if (!_itemsToAdd.Any())
            {
                return;
            }

            // Nulls in the pending set are skipped, not added.
            List<T> addedItems = _itemsToAdd.Where(i => i != null).ToList();
            ItemCollection.AddRange(addedItems);
            OnItemsAdded(addedItems);
            _itemsToAdd.Clear();
        }

        private void UpdateExistingItems()
        {
            if (!_itemsToUpdate.Any())
            {
                return;
            }

            // Each item is removed and re-added so the collection's indexes are rebuilt from its
            // current state. No callback is raised for updates here.
            List<T> updatedItems = _itemsToUpdate.Where(i => i != null).ToList();
            ItemCollection.RemoveRange(updatedItems);
            ItemCollection.AddRange(updatedItems);
            _itemsToUpdate.Clear();
        }

        private void RemoveOldItems()
        {
            if (!_itemsToRemove.Any())
            {
                return;
            }

            List<T> removedItems = _itemsToRemove.Where(i => i != null).ToList();
            ItemCollection.RemoveRange(removedItems);
            OnItemsRemoved(removedItems);
            _itemsToRemove.Clear();
        }

        /// <summary>
        /// Spins while a save is running, then marks Search and resets to FreeContext when the last
        /// running search is done, even if targetMethod throws.
        /// </summary>
        private TResult PerformSearchSafely<TResult>(Func<TResult> targetMethod)
        {
            // Execute this method only when Save operation is not in progress...
            while (true)
            {
                lock (_stateLock)
                {
                    if (_interlockedValue != (int) InterlockedValueState.Save)
                    {
                        // Indicate that search is in progress...
                        _searchCount++;
                        Interlocked.Exchange(ref _interlockedValue, (int) InterlockedValueState.Search);
                        break;
                    }
                }
            }

            TResult result;
            try
            {
                result = targetMethod();
            }
            finally
            {
                lock (_stateLock)
                {
                    // Indicate that search completed once no other search is running...
                    if (--_searchCount == 0)
                    {
                        Interlocked.Exchange(ref _interlockedValue, (int) InterlockedValueState.FreeContext);
                    }
                }
            }

            return result;
        }

        #endregion
    }
}

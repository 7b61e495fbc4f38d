/*
 * Extends the document repository with a soft removal. Items scheduled for safe removal leave the
 * live collection on SaveChanges and are kept in RemovedItems, from which ScheduleRestore can
 * bring them back as a new addition.
 */
#region Using Directives

using System.Collections.Generic;
using System.Linq;
using Common.Collections;
using EnsureThat;

#endregion

namespace Data
{
    /// <summary>
    /// Base class for all components that are managing content inside document but need to restore removed items.
    /// </summary>
    /// <typeparam name="T">Type of item that will be stored in the repository.</typeparam>
    public abstract class RestorableDocumentDataRepositoryBase<T> :
        DocumentDataRepositoryBase<T>
    {
        #region Private Fields

        private readonly ISet<T> _itemsToSafeRemove;

        #endregion

        #region Protected Fields

        protected readonly IIndexedCollection<T> RemovedItems;

        #endregion

        #region Constructor(s)

        protected RestorableDocumentDataRepositoryBase()
        {
            _itemsToSafeRemove = new HashSet<T>();
            RemovedItems = new IndexedCollection<T>();
        }

        #endregion

        public void ClearSafeRemovedItems()
        {
            RemovedItems.Clear();
        }

        #region Protected Methods

        protected void ScheduleSafeRemove(IEnumerable<T> itemToSafeRemove)
        {
            #region Validation
            Ensure.That(itemToSafeRemove, "itemToSafeRemove").IsNotNull();
            #endregion

            foreach (var item in itemToSafeRemove)
            {
                if (!_itemsToSafeRemove.Contains(item))
                {
                    _itemsToSafeRemove.Add(item);
                }
            }
        }

        protected void ScheduleRestore(IEnumerable<T> itemsToRestore)
        {
            #region Validation
            Ensure.That(itemsToRestore, "itemsToRestore").IsNotNull();
            #endregion

            // Materializes the input once, since it is used both for scheduling and for removal
            // from RemovedItems.
            var items = itemsToRestore as IList<T> ?? itemsToRestore.ToList();

            ScheduleAdd(items);
            // Restored items leave RemovedItems at once, while their re-addition to the live
            // collection waits for the next SaveChanges.
            RemovedItems.RemoveRange(items);
        }

        #endregion

        protected override void SaveChanges()
        {
            // The base save runs first, so an item both restored and scheduled for safe removal in
            // the same batch is added and then removed again.
            base.SaveChanges();

            SafeRemoveItems();
        }

        private void SafeRemoveItems()
        {
            if (!_itemsToSafeRemove.Any())
            {
                return;
            }

            // Null entries are skipped, and the set is cleared only after the items have been
            // moved.
            List<T> removedItems = _itemsToSafeRemove.Where(i => i != null).ToList();
            ItemCollection.RemoveRange(removedItems);
            OnItemsRemoved(removedItems);

            RemovedItems.AddRange(removedItems);
            _itemsToSafeRemove.Clear();
        }
    }
}

/*
 * Extends an observable collection so WPF bindings can read it while it is changed from several
 * threads. Every insert, set, move, remove and clear runs under one private lock. Both
 * constructors register that same lock with WPF's collection synchronization, so binding code
 * takes it too.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Data;
using Common.Extensions;
using CommonServiceLocator;


namespace Common.Collections
{
    public sealed class SyncObservableCollection<T> : ObservableCollection<T>
    {
        private readonly object _lockObject = new object();

        public SyncObservableCollection(IEnumerable<T> items)
            : base(items)
        {
            EnableSynchronization();
        }

        public SyncObservableCollection()
        {
            EnableSynchronization();
        }

        protected override void ClearItems()
        {
            lock (_lockObject)
            {
                base.ClearItems();
            }
        }

        protected override void RemoveItem(int index)
        {
            lock (_lockObject)
            {
                base.RemoveItem(index);
            }
        }

        protected override void InsertItem(int index, T item)
        {
            lock (_lockObject)
            {
                base.InsertItem(index, item);
            }
        }

        protected override void SetItem(int index, T item)
        {
            lock (_lockObject)
            {
                base.SetItem(index, item);
            }
        }

        protected override void MoveItem(int oldIndex, int newIndex)
        {
            lock (_lockObject)
            {
                base.MoveItem(oldIndex, newIndex);
            }
        }

        /// <summary>
        /// The registration is handed to the IContext resolved from the service locator to run, so
        /// an IContext must be registered before any instance is constructed.
        /// </summary>
        private void EnableSynchronization()
        {
            ServiceLocator.Current.GetInstance<IContext>().Invoke(() => BindingOperations.EnableCollectionSynchronization(this, _lockObject));
        }
    }
}

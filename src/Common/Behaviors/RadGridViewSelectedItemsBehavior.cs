/*
 * Keeps a bound view-model collection and the grid's SelectedItems in step in both directions.
 * Changes to the grid's selection are copied into the bound list, and changes to the bound list
 * are copied into the grid. Each copy first detaches the listener on the receiving side, so the
 * copy does not echo back. Every transfer clears the target and re-adds all source items, so the
 * target ends up in the same order as the source.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Interactivity;
using System.Windows.Threading;
using Telerik.Windows.Controls;

namespace Common.Behaviors
{
    public class RadGridViewSelectedItemsBehavior : Behavior<RadGridView>
    {
        public static readonly DependencyProperty SelectedItemsProperty = DependencyProperty.Register("SelectedItems", typeof(INotifyCollectionChanged), typeof(RadGridViewSelectedItemsBehavior), new PropertyMetadata(OnSelectedItemsPropertyChanged));
        public INotifyCollectionChanged SelectedItems
        {
            get => (INotifyCollectionChanged)GetValue(SelectedItemsProperty);
            set => SetValue(SelectedItemsProperty, value);
        }

        /// <summary>
        /// On attach, the bound collection wins: its contents overwrite the grid's selection. This
        /// covers a SelectedItems value set in XAML before the behavior was attached.
        /// </summary>
        protected override void OnAttached()
        {
            SubscribeToGridEvents();
            if (SelectedItems != null)
            {
                VerifyDataSource(SelectedItems);
                SubscribeToDataSourceEvents();
                TryTransferFromDataSourceToGrid();
            }
        }

        private static void OnSelectedItemsPropertyChanged(DependencyObject target, DependencyPropertyChangedEventArgs args)
        {
            var behavior = (RadGridViewSelectedItemsBehavior)target;
            // The property can be set before the behavior is attached; OnAttached takes that case up.
            if (behavior.SelectedItems == null || behavior.AssociatedObject == null)
            {
                return;
            }

            VerifyDataSource(behavior.SelectedItems);

            // When a collection is bound after attach, the grid wins: its current selection
            // replaces the collection's contents, and the new collection is then subscribed.
            TryTransferFromGridToDataSource(behavior);
        }

        /// <summary>
        /// Throws ArgumentException unless the bound collection is an IList, because transfers need
        /// its Clear and Add.
        /// </summary>
        private static void VerifyDataSource(object selectedItems)
        {
            if (selectedItems is IList)
            {
                return;
            }

            throw new ArgumentException("RadGridViewSelectedItemsBehavior can work only with collection, implementing INotifyCollectionChanged and IList");
        }

        private void SubscribeToGridEvents()
        {
            AssociatedObject.SelectedItems.CollectionChanged += OnGridSelectedItemsCollectionChanged;
        }

        private void UnsubscribeFromGridEvents()
        {
            AssociatedObject.SelectedItems.CollectionChanged -= OnGridSelectedItemsCollectionChanged;
        }

        private void SubscribeToDataSourceEvents()
        {
            if (SelectedItems == null)
            {
                return;
            }

            CollectionChangedEventManager.AddHandler(SelectedItems, OnDataSourceCollectionChanged);
        }

        private void UnsubscribeFromDataSourceEvents()
        {
            if (SelectedItems == null)
            {
                return;
            }

            CollectionChangedEventManager.RemoveHandler(SelectedItems, OnDataSourceCollectionChanged);
        }


        private void OnDataSourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // The bound collection may change on another thread. The copy into the grid is run
            // synchronously on the dispatcher at Send priority, so the grid is updated before the
            // caller continues.
            if (Dispatcher.CheckAccess())
            {
                TryTransferFromDataSourceToGrid();
                return;
            }

            Dispatcher.Invoke(TryTransferFromDataSourceToGrid, DispatcherPriority.Send);
        }

        private void TryTransferFromDataSourceToGrid()
        {
            // Unsubscribing around the copy stops the grid's own CollectionChanged events, raised
            // by Clear and Add, from being copied back into the source partway through.
            UnsubscribeFromGridEvents();
            TryTransfer(SelectedItems as IList, AssociatedObject.SelectedItems);
            SubscribeToGridEvents();
        }

        private static void TryTransferFromGridToDataSource(RadGridViewSelectedItemsBehavior behavior)
        {
            behavior.UnsubscribeFromDataSourceEvents();
            TryTransfer(behavior.AssociatedObject.SelectedItems, behavior.SelectedItems as IList);
            behavior.SubscribeToDataSourceEvents();
        }

        private void OnGridSelectedItemsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            TryTransferFromGridToDataSource(this);
        }

        /// <summary>
        /// A null on either side makes the transfer a no-op. Example: source [A, B] and target [C]
        /// leave the target as [A, B].
        /// </summary>
        private static void TryTransfer(IList source, IList target)
        {
            if (source == null || target == null)
            {
                return;
            }

            target.Clear();
            foreach (var x in source)
            {
                target.Add(x);
            }
        }
    }
}

/*
 * Mirrors an observable column collection into a RadGridView through the attached Source property.
 * Setting Source detaches the handler stored on the grid from the old collection, stores a new
 * handler, subscribes it to the new collection and fills the grid once. After that, every change
 * event refills the grid from scratch.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using Telerik.Windows.Controls;

namespace Common.Behaviors
{
    /// <summary>
    /// Shows the columns a view model builds (an ObservableCollection of GridViewColumn) in a
    /// RadGridView, whose Columns can't be bound: the grid's columns follow the collection as it is
    /// filled and cleared.
    /// </summary>
    public static class RadGridViewColumns
    {
        /// <summary>
        /// When the value changes, OnSourceChanged rewires the subscription; it casts the element
        /// to RadGridView without a check, so attaching Source to any other element throws.
        /// </summary>
        public static readonly DependencyProperty SourceProperty = DependencyProperty.RegisterAttached(
            "Source", typeof(INotifyCollectionChanged), typeof(RadGridViewColumns), new PropertyMetadata(null, OnSourceChanged));

        /// <summary>
        /// Holds, per grid, the handler subscribed to the current Source, so the same delegate can
        /// be unsubscribed when Source is replaced.
        /// </summary>
        private static readonly DependencyProperty HandlerProperty = DependencyProperty.RegisterAttached(
            "Handler", typeof(NotifyCollectionChangedEventHandler), typeof(RadGridViewColumns));

        public static INotifyCollectionChanged GetSource(DependencyObject element) => (INotifyCollectionChanged)element.GetValue(SourceProperty);

        public static void SetSource(DependencyObject element, INotifyCollectionChanged value) => element.SetValue(SourceProperty, value);

        private static void OnSourceChanged(DependencyObject element, DependencyPropertyChangedEventArgs e)
        {
            var grid = (RadGridView)element;
            if (e.OldValue is INotifyCollectionChanged oldColumns)
            {
                oldColumns.CollectionChanged -= (NotifyCollectionChangedEventHandler)grid.GetValue(HandlerProperty);
            }

            NotifyCollectionChangedEventHandler handler = (sender, args) => Fill(grid, sender);
            grid.SetValue(HandlerProperty, handler);
            if (e.NewValue is INotifyCollectionChanged newColumns)
            {
                newColumns.CollectionChanged += handler;
            }

            Fill(grid, e.NewValue);
        }

        /// <summary>
        /// Rebuilds the grid rather than applying each change: the grid is cleared and refilled in
        /// collection order from a snapshot, and a null source or one that is not a sequence of
        /// GridViewColumn leaves the grid empty.
        /// </summary>
        private static void Fill(RadGridView grid, object columns)
        {
            grid.Columns.Clear();
            foreach (var column in (columns as IEnumerable<GridViewColumn>)?.ToList() ?? new List<GridViewColumn>())
            {
                grid.Columns.Add(column);
            }
        }
    }
}

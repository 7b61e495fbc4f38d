// Stands in for Telerik UI for WPF (not served by any registry here): DataItemCollection, the items
// a RadGridView shows, read through the grid's own WPF item collection (its filtered view).
using System.Collections;
using System.Windows.Controls;

namespace Telerik.Windows.Data
{
    public class DataItemCollection : IEnumerable
    {
        private readonly ItemCollection _items;

        public DataItemCollection(ItemCollection items)
        {
            _items = items;
        }

        /// <summary>The number of items in the view: those that pass the grid's filters.</summary>
        public int TotalItemCount => _items.Count;

        public int IndexOf(object item) => _items.IndexOf(item);

        public IEnumerator GetEnumerator() => ((IEnumerable)_items).GetEnumerator();
    }
}

/*
 * Adds child ItemsControls to a parent's Items in the order given. The params overload passes its
 * array as a list to the sequence overload, which adds the children one at a time.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;

namespace Common.TelerikExtensions
{
    public static class ItemsControlExtensions
    {
        public static void AddRange(this ItemsControl itemsControl, params ItemsControl[] childItemsControls)
        {
            itemsControl.AddRange(childItemsControls.ToList());
        }

        public static void AddRange(this ItemsControl itemsControl, IEnumerable<ItemsControl> childItemsControls)
        {
            foreach (var childItemsControl in childItemsControls)
            {
                itemsControl.Items.Add(childItemsControl);
            }
        }
    }
}

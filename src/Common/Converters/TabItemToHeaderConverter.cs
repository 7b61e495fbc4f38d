/*
 * Labels a Telerik tab with its one-based position in its parent items control.
 */
using System;
using System.Windows.Controls;
using Telerik.Windows.Controls;

namespace Common.Converters
{
    public class TabItemToHeaderConverter : ValueConverterBase<TabItemToHeaderConverter>
    {
        public override object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            RadTabItem tabItem = (RadTabItem)value;

            // The index is zero-based, so the third tab reads "Step 3"; an index of -1 reads "Step
            // 0".
            return $"Step {ItemsControl.ItemsControlFromItemContainer(tabItem).ItemContainerGenerator.IndexFromContainer(tabItem) + 1}";
        }
    }
}

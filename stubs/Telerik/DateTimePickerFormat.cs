// Stands in for Telerik UI for WPF (not served by any registry here): the long or short date
// display of Telerik.Windows.Controls' date pickers.
namespace Telerik.Windows.Controls
{
    public enum DateTimePickerFormat
    {
        Long,
        Short
    }
}

using System;
using System.Globalization;
using Telerik.Windows.Controls.GridView;

namespace Common.Converters
{
    /// <summary>
    /// Shows the grid's new-row line at the top while the bound flag is true, and none otherwise.
    /// </summary>
    public sealed class BoolToGridViewNewRowPositionConverter : ValueConverterBase<BoolToGridViewNewRowPositionConverter>
    {
        public override Object Convert(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            return value is Boolean canAdd && canAdd ? GridViewNewRowPosition.Top : GridViewNewRowPosition.None;
        }
    }
}

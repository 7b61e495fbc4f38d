using System.Globalization;
using System.Windows;
using System.Windows.Media;
using Common.Converters;

namespace GalveRia.Converters
{
    /// <summary>
    /// The outline of a table editor cell: the system highlight brush while the cell is selected,
    /// transparent otherwise.
    /// </summary>
    internal sealed class BooleanToSelectionBrushConverter : ValueConverterBase<BooleanToSelectionBrushConverter>
    {
        public override object Convert(object value, System.Type targetType, object parameter, CultureInfo culture)
        {
            return value is true ? SystemColors.HighlightBrush : Brushes.Transparent;
        }
    }
}

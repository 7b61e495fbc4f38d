using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;
using Common.Helpers;

namespace GalveRia.UIControls.Controls
{
    /// <summary>
    /// Joins the descriptions of the element types given into one text, such as a tooltip; values
    /// that are missing or not bound yet are left out. XAML writes it as a markup extension.
    /// </summary>
    public sealed class DocumentElementTypeToLocalizedValueConverter : MarkupExtension, IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            return string.Join(" / ", values.Where(value => value != null && value != DependencyProperty.UnsetValue)
                                            .Select(value => value is Enum member ? member.GetDescription() : value.ToString()));
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return null;
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }
    }
}

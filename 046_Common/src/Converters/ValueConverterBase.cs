using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;

namespace Common.Converters
{
    /// <summary>
    /// Base for converters that XAML uses either as a resource or as a markup extension; the
    /// markup extension hands back the instance XAML built, with the properties XAML set on it.
    /// One-way unless ConvertBack is overridden.
    /// </summary>
    public abstract class ValueConverterBase<T> : MarkupExtension, IValueConverter where T : class
    {
        public abstract object Convert(object value, Type targetType, object parameter, CultureInfo culture);

        public virtual object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return DependencyProperty.UnsetValue;
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }
    }
}

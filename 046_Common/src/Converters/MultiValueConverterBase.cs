using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Markup;

namespace Common.Converters
{
    /// <summary>
    /// Multi-binding counterpart of ValueConverterBase; one-way unless ConvertBack is overridden.
    /// </summary>
    public abstract class MultiValueConverterBase<T> : MarkupExtension, IMultiValueConverter where T : class
    {
        public abstract object Convert(object[] values, Type targetType, object parameter, CultureInfo culture);

        public virtual object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return null;
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }
    }
}

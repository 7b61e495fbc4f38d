using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Common.Converters
{
    /// <summary>
    /// Base for converters: Current is the one shared instance that the markup extensions hand to
    /// XAML; a converter declared as a resource is an instance of its own. One-way unless
    /// ConvertBack is overridden.
    /// </summary>
    public abstract class ValueConverterBase<T> : SingletonBase<T>, IValueConverter where T : new()
    {
        public abstract object Convert(object value, Type targetType, object parameter, CultureInfo culture);

        public virtual object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return DependencyProperty.UnsetValue;
        }
    }
}

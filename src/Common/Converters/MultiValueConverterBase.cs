/*
 * Abstract base for multi-value converters built on SingletonBase<T>, where T must have a public
 * parameterless constructor.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Common.Converters
{
    /// <summary>
    /// Multi-binding counterpart of ValueConverterBase; one-way unless ConvertBack is overridden.
    /// </summary>
    public abstract class MultiValueConverterBase<T> : SingletonBase<T>, IMultiValueConverter where T : new()
    {
        public abstract object Convert(object[] values, Type targetType, object parameter, CultureInfo culture);

        /// <summary>
        /// The base behaviour returns null for every input; override it to support two-way
        /// bindings.
        /// </summary>
        public virtual object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}

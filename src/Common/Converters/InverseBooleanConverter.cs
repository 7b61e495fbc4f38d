using System;
using System.Globalization;

namespace Common.Converters
{
    /// <summary>
    /// Turns true into false and back, both ways; a value that is not a Boolean passes unchanged.
    /// </summary>
    public sealed class InverseBooleanConverter : ValueConverterBase<InverseBooleanConverter>
    {
        public override Object Convert(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            return value is Boolean booleanValue ? !booleanValue : value;
        }

        public override Object ConvertBack(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            return Convert(value, targetType, parameter, culture);
        }
    }
}

using System;
using System.Globalization;

namespace Common.Converters
{
    /// <summary>
    /// True when the enum value is not the member named by the parameter, so a control can be
    /// enabled for every member but one.
    /// </summary>
    public sealed class EnumToInverseBooleanConverter : ValueConverterBase<EnumToInverseBooleanConverter>
    {
        public override Object Convert(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            return !String.Equals(value?.ToString(), parameter?.ToString(), StringComparison.Ordinal);
        }
    }
}

using System;
using System.Globalization;
using Common.Converters;
using Common.Extensions;
using Common.Helpers;
using SuccincT.Options;

namespace GalveRia.Converters
{
    /// <summary>
    /// Converts enum values to their EnumHelper descriptions and back; non-enum input becomes an
    /// empty string.
    /// </summary>
    internal sealed class EnumToDescriptionConverter : ValueConverterBase<EnumToDescriptionConverter>
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is Enum enumValue ? EnumHelper.GetDescription(enumValue) : string.Empty;
        }

        public override object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Compares the description ordinally with each value of targetType and returns the
            // first match. Returns null when nothing matches or the input is not a string.
            return value is string description
                ? EnumHelper.GetValues(targetType).TryFirst(em => string.Equals(description, EnumHelper.GetDescription(em), StringComparison.Ordinal)).OrValue(() => null)
                : null;
        }
    }

}

/*
 * Returns true for a string with non-whitespace text, and non-strings count as empty; a parameter
 * containing the letter i inverts the result, so "i" makes empty strings true.
 */
using System;
using System.Globalization;

namespace Common.Converters
{
    public sealed class NotEmptyStringToBooleanConverter : ValueConverterBase<NotEmptyStringToBooleanConverter>
    {
        public override Object Convert(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            var invert = (parameter as String)?.Contains("i") ?? false;
            return !String.IsNullOrWhiteSpace(value as String) ^ invert;
        }
    }
}

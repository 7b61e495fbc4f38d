/*
 * Formats a date with the short date pattern of the culture named by the second bound value.
 */
using System;
using System.Globalization;
using JetBrains.Annotations;

namespace Common.Converters
{
    [UsedImplicitly]
    public class DateTimeWithCultureToStringConverter : MultiValueConverterBase<DateTimeWithCultureToStringConverter>
    {
        public override Object Convert(Object[] values, Type targetType, Object parameter, CultureInfo culture)
        {
            // Expects exactly two values, the date and then the culture name; any other count
            // gives an empty string.
            if (values.Length != 2)
            {
                return String.Empty;
            }

            var date = values[0] as Nullable<DateTime>;
            var country = values[1] as String;
            if (!date.HasValue || String.IsNullOrWhiteSpace(country))
            {
                return String.Empty;
            }
            // new CultureInfo throws for a culture name it does not know.
            return date.Value.ToString("d", new CultureInfo(country));
        }
    }
}

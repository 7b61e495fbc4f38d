/*
 * Formats dates for period labels. Quick-table label styles give either the year or the year and
 * month, and any other style gives an empty string. Period dates are written with the invariant
 * culture's long date pattern, so the text is the same on every machine, and a null date gives an
 * empty string.
 */
using System;
using System.Globalization;
using Data;

namespace Services.ReportVariables.ValueProviders
{
    internal sealed class DateValueProvider : IDateValueProvider
    {
        public string GetFormattedDate(DateTime dateTime, QuickTablePeriodLabelStyle quickTablePeriodLabelStyle)
        {
            switch (quickTablePeriodLabelStyle)
            {
                case QuickTablePeriodLabelStyle.Year:
                    return dateTime.Year.ToString();
                case QuickTablePeriodLabelStyle.YearAndMonth:
                    // The dot is a literal in this custom format, so the output is the four-digit
                    // year, a dot, then the two-digit month.
                    return $"{dateTime:yyyy.MM}";
                default:
                    return string.Empty;
            }
        }

        public string GetPeriodDateInvariantString(DateTime? date)
        {
            // Passing the invariant culture both for the pattern and for formatting keeps month
            // and day names the same whatever the machine's culture.
            return date?.ToString(CultureInfo.InvariantCulture.DateTimeFormat.LongDatePattern, CultureInfo.InvariantCulture) ?? string.Empty;
        }
    }
}

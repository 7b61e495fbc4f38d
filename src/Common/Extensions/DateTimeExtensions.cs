/*
 * Formats only the date part, using the given culture's standard "d" short pattern rather than the
 * current culture's.
 */
namespace Common.Extensions
{
    using System;
    using System.Globalization;

    public static class DateTimeExtensions
    {
        public static string ToShortDateString(this DateTime dateTime, CultureInfo cultureInfo)
        {
            return dateTime.ToString("d", cultureInfo);
        }
    }
}

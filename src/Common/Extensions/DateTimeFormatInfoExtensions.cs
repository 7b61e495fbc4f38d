/*
 * Narrows a culture's date and time patterns down to date-only ones, and then to those with a
 * numeric month.
 */
namespace Common.Extensions
{
    using System.Globalization;
    using System.Linq;

    public static class DateTimeFormatInfoExtensions
    {
        public static string[] GetAllDatePatterns(this DateTimeFormatInfo dateTimeFormatInfo)
        {
            // The checks are case-sensitive: "M" is month and "m" is minute. Patterns need month,
            // day and year, and any hour (H), minute or second mark excludes them.
            return dateTimeFormatInfo.GetAllDateTimePatterns().Where(
                formatPattern =>
                    formatPattern.Contains("M") && formatPattern.Contains("d") && formatPattern.Contains("y"))
                .Where(formatPattern => !formatPattern.Contains("H") && !formatPattern.Contains("m")
                                                                     && !formatPattern.Contains("s")).ToArray();
        }

        public static string[] GetShortDatePatterns(this DateTimeFormatInfo dateTimeFormatInfo)
        {
            // Counts every 'M' in the pattern. One or two means a numeric month, so M/d/yyyy and
            // MM/dd/yyyy stay, while MMM or MMMM, which name the month, are dropped.
            return dateTimeFormatInfo.GetAllDatePatterns().Where(
                        p =>
                            (p.Count(c => c == 'M') > 0 && p.Count(c => c == 'M') <= 2)
                            || (p.Count(c => c == 'm') > 0 && !(p.Count(c => c == 'm') > 2)))
                .ToArray();
        }
    }
}

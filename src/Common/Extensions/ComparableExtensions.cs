/*
 * Formats a boxed built-in number with a given culture. TryConvertNumberToString matches the
 * integer, floating and decimal types and returns None for anything else, such as a string or
 * DateTime that is also IComparable. NumberToString unwraps that option and throws
 * ArgumentOutOfRangeException on None.
 */
namespace Common.Extensions
{
    using System;
    using System.Globalization;

    using SuccincT.Options;

    public static class ComparableExtensions
    {
        public static string NumberToString(this IComparable number, CultureInfo cultureInfo)
        {
            return number.TryConvertNumberToString(cultureInfo)
                .OrValue(() => throw new ArgumentOutOfRangeException($"Invalid argument type: {number.GetType()}"));
        }

        public static Option<string> TryConvertNumberToString(this IComparable value, CultureInfo cultureInfo)
        {
            // Each numeric type has its own case so that its culture-aware ToString overload is
            // called. The resulting string converts implicitly to Option<string>.
            switch (value)
            {
                case long l:
                    return l.ToString(cultureInfo);
                case ulong l:
                    return l.ToString(cultureInfo);
                case int i:
                    return i.ToString(cultureInfo);
                case uint i:
                    return i.ToString(cultureInfo);
                case short i:
                    return i.ToString(cultureInfo);
                case ushort i:
                    return i.ToString(cultureInfo);
                case byte i:
                    return i.ToString(cultureInfo);
                case sbyte i:
                    return i.ToString(cultureInfo);
                case float d:
                    return d.ToString(cultureInfo);
                case double d:
                    return d.ToString(cultureInfo);
                case decimal d:
                    return d.ToString(cultureInfo);
            }

            // Reached for non-numeric comparables, and also for null, because a type pattern never
            // matches null.
            return Option<string>.None();
        }
    }
}

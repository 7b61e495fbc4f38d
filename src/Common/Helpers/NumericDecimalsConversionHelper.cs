/*
 * Cuts extra decimal places off a numeric string by dropping characters from its end, with the
 * decimal count taken from the text after the first invariant-culture separator.
 */
namespace Common.Helpers
{
    using System.Globalization;

    public static class NumericDecimalsConversionHelper
    {
        /// <summary>
        /// The invariant separator is ".", so a string that uses a comma as its separator counts as
        /// having no decimals and is never cut.
        /// </summary>
        private static readonly string InvariantNumberDecimalSeparator =  CultureInfo.InvariantCulture.NumberFormat.NumberDecimalSeparator;


        public static string TruncateDecimals(string valueToTruncate, int numberOfDecimalsAllowed)
        {
            // -1 means no limit.
            if (numberOfDecimalsAllowed != -1)
            {
                var numberOfDecimals = GetNumberOfDecimals(valueToTruncate);
                if (numberOfDecimals>numberOfDecimalsAllowed)
                {
                    // The string is cut short, not rounded, e.g. "1.2345" with 2 decimals gives
                    // "1.23". With 0 allowed, the separator stays, giving "1.".
                    return valueToTruncate.Substring(0, valueToTruncate.Length - (numberOfDecimals - numberOfDecimalsAllowed));
                }
            }	
            return valueToTruncate;
        }

        private static int GetNumberOfDecimals(string value)
        {
            var indexOfFirstDecimalSeparator = value.IndexOf(InvariantNumberDecimalSeparator);

            if (indexOfFirstDecimalSeparator < 0) return 0;

            // Every character after the first separator counts as a decimal, e.g. "12.345" has the
            // separator at index 2, giving 6 - 2 - 1 = 3.
            return (value.Length - indexOfFirstDecimalSeparator) - 1;
        }
    }
}

/*
 * String utilities, chiefly for rewriting invariant-formatted dates and decimals in a named
 * culture. The decimal paths parse the text and count the characters after the separator of
 * whichever culture parsed it. They then format the value with the N pattern at that many places,
 * adding the target separator when the input ended with ".". Dates are tried as invariant, then
 * the given culture, then en-GB.
 */
using System;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.RegularExpressions;
using Common.Extensions;

[assembly: InternalsVisibleTo("Common.Tests")]
namespace Common.Helpers
{
    using System.Linq;
    using EnsureThat;

   public static class StringHelper
  {
    

    /// <summary>
    /// Matches any character outside ASCII letters, digits, hyphen, dot, underscore and colon. One
    /// such character makes a name invalid, while an empty name has none and counts as valid.
    /// </summary>
    private static readonly Regex NmTokenInvalidCharacters = new Regex(@"[^a-zA-Z0-9\-\._:]");

    private const string DefaultCulture = "en-GB";

    /// <summary>
    /// Builds a string of the same length made only of replaceChar, e.g. "abc" with '*' gives
    /// "***"; an empty value gives an empty string.
    /// </summary>
    public static string ToCharString(this string value, char replaceChar)
    {
      var result = new StringBuilder();

      for(var i=0;i<value.Length;i++)
      {
        result.Append(replaceChar);
      }

      return result.ToString();
    }
    /// <summary>
    /// Splits on the whole separator string and keeps empty entries, so "a,,b" split on "," gives
    /// "a", "" and "b".
    /// </summary>
    public static string[] Split (this string value, string separator)
    {
      Ensure.That(value, "value").IsNotNull();
      return value.Split(new[] {separator}, StringSplitOptions.None);
    }

    /// <summary>
    /// Returns null when no parse attempt succeeds; otherwise, e.g. "2015-12-31" with "en-US" gives
    /// "12/31/2015".
    /// </summary>
    public static string InvariantToShortDateString(string value, string culture)
    {
      if (!TryParseInvariantDate(value, culture, out DateTime invariantDate))
      {
        return null;
      }

      return ToShortDateString(culture, invariantDate);

    }

    /// <summary>
    /// Whitespace input comes back unchanged. Invariant parsing is tried first; if it fails the
    /// culture parse is used, which throws when the text is not a number there either.
    /// </summary>
    public static string InvariantToDecimalString(string value, string culture)
    {
      if (string.IsNullOrWhiteSpace(value))
      {
        return value;
      }

      var inputDecimalCulture = CultureInfo.InvariantCulture.Name;
      if (!TryParseInvariantDecimal(value, out var validDecimal))
      {
        validDecimal = ParseCulturedDecimal(value, culture);
        inputDecimalCulture = culture;
      }

      // For "1234.50" and "de-DE", the invariant separator sits at index 4 of 7 characters, giving
      // 2 places and "1.234,50". The input "12." gives 0 places plus the trailing separator,
      // "12,".
      return GetCulturedDecimalString(validDecimal, GetNumberOfDecimalDigits(value, inputDecimalCulture), culture) + AddTrailingSeparator(value, culture);
    }

    /// <summary>
    /// Same conversion as the overload above, but when both parses fail it returns false with a
    /// null result instead of throwing.
    /// </summary>
    public static bool InvariantToDecimalString(string value, string culture, out string result)
    {
      result = null;
      if (string.IsNullOrWhiteSpace(value))
      {
        return false;
      }

      var inputDecimalCulture = CultureInfo.InvariantCulture.Name;
      if (TryParseInvariantDecimal(value, out var validDecimal))
      {
        result = GetCulturedDecimalString(validDecimal, GetNumberOfDecimalDigits(value, inputDecimalCulture), culture) +
                 AddTrailingSeparator(value, culture);
        return true;
      }

      if (TryParseCulturedDecimal(value, culture, out validDecimal))
      {
        inputDecimalCulture = culture;
        result = GetCulturedDecimalString(validDecimal, GetNumberOfDecimalDigits(value, inputDecimalCulture), culture) +
                 AddTrailingSeparator(value, culture);
        return true;
      }

      return false;
    }

    /// <summary>
    /// Tries the target culture before the invariant one, the reverse of InvariantToDecimalString,
    /// so text valid in the culture is read that way. For example, "1,5" with "de-DE" parses as 1.5
    /// with one place and gives "1,5".
    /// </summary>
    public static bool TryFormatDecimalString(string value, string culture, out string result)
    {
      result = null;
      if (string.IsNullOrWhiteSpace(value))
      {
        return false;
      }

      if (TryParseCulturedDecimal(value, culture, out var validDecimal))
      {
        result = GetCulturedDecimalWithSeparator(value, validDecimal, culture, culture);
        return true;
      }
      else if (TryParseInvariantDecimal(value, out validDecimal))
      {
        result = GetCulturedDecimalWithSeparator(value, validDecimal, CultureInfo.InvariantCulture.Name, culture);
        return true;
      }

      return false;
    }

    public static bool IsInvalidNmTokenName(string name)
    {
      return NmTokenInvalidCharacters.IsMatch(name);
    }

    private static string ToShortDateString(string culture, DateTime invariantDate)
    {
      var culturedCultureInfo = CultureInfoCache.Get(culture);
      return invariantDate.ToString(culturedCultureInfo.DateTimeFormat.ShortDatePattern, culturedCultureInfo);
    }

    private static bool TryParseInvariantDate(string value, string fallBackCulture, out DateTime date)
    {
      //This attempts to deal with the crazy dates from re11 old profile and normal modern dates
      //invariant userlocale is the same as precorrected for comparison

      if (TryParseInvariantDate(value, out date))
      {
        return true;
      }

      //Given value is only invariant in one sense
      //Normal dates are mm/dd/yyyy this covers 01/02/2015 - this could be a number of dates!
      if (TryParseDate(value, fallBackCulture, out date))
      {
        return true;
      }

      //Old C# profile jams yyyyMMdd and is considered invalid by .NET conventions
      //First try to parse it as a GB number i.e. 20151231

      //need to use en-GB here to deal with IE-GB being select culture for the above
      return TryParseDate(value, DefaultCulture, out date);
    }

    private static bool TryParseInvariantDate(string value, out DateTime date)
    {
      return DateTime.TryParse(value, CultureInfo.InvariantCulture, DateTimeStyles.None, out date);
    }

    private static bool TryParseDate(string value, string culture, out DateTime date)
    {
      
      return DateTime.TryParse(value, CultureInfoCache.Get(culture), DateTimeStyles.None, out date);
    }
    

    private static string GetCulturedDecimalString(decimal decimalValue, int numberOfDecimalDigits, string culture)
    {
      return decimalValue.ToString(GetFormatString(numberOfDecimalDigits), CultureInfoCache.Get(culture));
    }

    private static string GetFormatString(int numberOfDecimalDigits)
    {
      return $"N{numberOfDecimalDigits}";
    }

    /// <summary>
    /// Counts every character after the last separator, e.g. "3.125" with the invariant culture
    /// gives 5 - 1 - 1 = 3, and returns 0 when no separator is present.
    /// </summary>
    private static int GetNumberOfDecimalDigits(string value, string culture)
    {
      var decimalSeparator = GetDecimalSeparator(culture);

      var separatorPosition = value.LastIndexOf(decimalSeparator);
      if (separatorPosition <= -1)
      {
        return 0;
      }

      return value.Length - separatorPosition - 1;
    }

    private static decimal ParseCulturedDecimal(string value, string culture)
    {
      return decimal.Parse(value, NumberStyles.Number, CultureInfoCache.Get(culture));
    }

    private static bool TryParseCulturedDecimal(string value, string culture, out decimal decimalValue)
    {
      return decimal.TryParse(value, NumberStyles.Number, CultureInfoCache.Get(culture), out decimalValue);
    }

    private static bool TryParseInvariantDecimal(string value, out decimal decimalValue)
    {
      return decimal.TryParse(value, NumberStyles.Number, CultureInfo.InvariantCulture, out decimalValue);
    }

    /// <summary>
    /// Only the invariant separator is checked, whatever culture parsed the input. The input "12."
    /// with "de-DE" yields ",", and anything not ending in "." yields an empty string.
    /// </summary>
    private static string AddTrailingSeparator(string value, string culture)
    {
      var invariantDecimalSeparator = GetDecimalSeparator(CultureInfo.InvariantCulture.Name);
      if (!value.EndsWith(invariantDecimalSeparator))
      {
        return string.Empty;
      }

      return GetDecimalSeparator(culture);
    }

    private static string GetDecimalSeparator(string culture)
    {
      return CultureInfoCache.Get(culture).NumberFormat.NumberDecimalSeparator;
    }

    private static string GetCulturedDecimalWithSeparator(string value, decimal decimalValue, string inputDecimalCulture, string outputDecimalCulture)
    {
      return
        GetCulturedDecimalString(decimalValue, GetNumberOfDecimalDigits(value, inputDecimalCulture), outputDecimalCulture) +
        AddTrailingSeparator(value, outputDecimalCulture);
    }
  }
}

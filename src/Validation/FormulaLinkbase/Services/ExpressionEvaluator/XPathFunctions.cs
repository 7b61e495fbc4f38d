/*
 * Provides the XPath-style string, date/time, numeric and QName functions that formula expressions
 * call by name. Each function takes either plain .NET values or FactValueBase wrappers. The
 * wrapper overloads unwrap their arguments through the private GetString, GetNumeric and
 * GetNumerics helpers and usually pass the result on to the plain-value overload. The class keeps
 * no instance state; its only shared state is the two static compiled regexes. The many overloads
 * exist so that each mix of argument types found in expressions has a matching signature.
 */
namespace Validation.FormulaLinkbase.Services.ExpressionEvaluator
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Text.RegularExpressions;
    using System.Xml;
    using Common.Extensions;
    using Models.Values;
    using MoreLinq;

    // ReSharper disable once MemberCanBeInternal, all methods are used via DynamicExpresso
    internal sealed class XPathFunctions
    {
        /// <summary>
        /// Matches runs of two or more space characters only, so tabs and newlines inside a string
        /// are left as they are.
        /// </summary>
        private static readonly Regex MultipleSpacesRegex = new Regex(" {2,}", RegexOptions.Compiled);

        /// <summary>
        /// The groups are optional, so only the leading P is required. For example, "-P1DT2H" gives
        /// sign "-", days 1, hasTime "T" and hours 2.
        /// </summary>
        private static readonly Regex DayTimeDurationRegex = new Regex(
            @"(?<sign>-?)P((?<days>\d+)D)?(?<hasTime>T)?((?<hours>\d+)H)?((?<minutes>\d+)M)?((?<seconds>\d+)S)?",
            RegexOptions.Compiled);

        //// General
        public FactValueBase Data(FactValueBase value) => value;

        /// <summary>
        /// A null or zero-length string counts as nilled.
        /// </summary>
        public bool Nilled(string value) => string.IsNullOrEmpty(value);

        public bool Nilled(FactValueBase value)
        {
            // A StringValue follows the string rule. Any other ISingularValue is never nilled, and
            // every other type ends at the throw below.
            switch (value)
            {
                case StringValue stringValue:
                    return Nilled(stringValue.Value);
                case ISingularValue _:
                    return false;
            }

            // A null argument also reaches this line, where the GetType call raises
            // NullReferenceException instead of this exception.
            throw new InvalidOperationException($"xp.Nilled function is used with non-compatible parameter type: " + value.GetType());
        }

        public bool Empty(string value) => string.IsNullOrEmpty(value);

        /// <summary>
        /// Null, a null or empty string, a set with no values and an empty fallback count as empty.
        /// Any other value, such as a NumericValue, is treated as present.
        /// </summary>
        public bool Empty(FactValueBase value)
        {
            switch (value)
            {
                case null:
                    return true;
                case StringValue stringValue:
                    return string.IsNullOrEmpty(stringValue.Value);
                case FactValueSet factValueSet:
                    return !factValueSet.Values.Any();
                case FallbackValue fallbackValue:
                    return fallbackValue.IsEmpty;
                default:
                    return false;
            }
        }

        public string ToString(string value) => value;

        /// <summary>
        /// Invariant culture keeps the digits free of locale-specific formatting.
        /// </summary>
        public string ToString(int value) => value.ToString(CultureInfo.InvariantCulture);

        /// <summary>
        /// Goes through GetString, so only null, string and date values convert; a NumericValue
        /// throws.
        /// </summary>
        public string ToString(FactValueBase value) => GetString(value);

        /// <summary>
        /// Null or "" yields 0. Otherwise int.Parse uses the current culture and throws for text
        /// such as "1.5".
        /// </summary>
        public int Integer(string value) => string.IsNullOrEmpty(value) ? 0 : int.Parse(value);

        public int Integer(int value) => value;

        /// <summary>
        /// The last argument is the separator and the rest are joined with it. StringJoin("a", "b",
        /// ",") gives "a,b", and StringJoin("a", "-") gives "a".
        /// </summary>
        public string StringJoin(params string[] args)
        {
            if (args.Length < 2)
            {
                throw new InvalidOperationException($"Argument list count does not satisfy '{args.Length} >= 2' condition");
            }

            return string.Join(args.Last(), args.Take(args.Length - 1));
        }

        /// <summary>
        /// Returns boolean true if source string value contains passed string value, false otherwise. The comparison is case insensitive.
        /// </summary>
        /// <param name="source">String value.</param>
        /// <param name="value">Substring value.</param>
        /// <returns>
        /// Boolean flag showing whether the value string contains value substring (in case insensitive manner).
        /// </returns>
        public bool Contains(string source, string value) => source.IndexOf(value, StringComparison.OrdinalIgnoreCase) >= 0; // xpath functions usually case insensitive

        /// <summary>
        /// Unlike the two-string overload, this is an exact ordinal match of the fact's string form
        /// against each list entry.
        /// </summary>
        public bool Contains(FactValueBase value, params string[] listValues) => listValues.Contains(GetString(value));

        /// <summary>
        /// The fact must be a NumericValue. Decimal equality ignores scale, so 1.0 matches 1.
        /// </summary>
        public bool Contains(FactValueBase value, params decimal[] listValues) => listValues.Contains(GetNumeric(value));

        /// <summary>
        /// Takes a one-based start, so Substring("abc", 2) gives "bc". A start of 0 becomes index
        /// -1 and throws ArgumentOutOfRangeException.
        /// </summary>
        public string Substring(string s, int startOneBasedIndex)
        {
            return s.Substring(startOneBasedIndex - 1);
        }

        public string Substring(string s, int startOneBasedIndex, int length)
        {
            // A null or empty input is returned unchanged and skips the index checks.
            if (string.IsNullOrEmpty(s))
            {
                return s;
            }

            // A range that runs past the end is clipped to the rest of the string. For ("abc", 2,
            // 5), 1 + 5 = 6 > 3, so the result is "bc".
            if (startOneBasedIndex - 1 + length > s.Length)
            {
                return Substring(s, startOneBasedIndex);
            }

            return s.Substring(startOneBasedIndex - 1, length);
        }

        public string Substring(FactValueBase value, int startOneBasedIndex)
        {
            return Substring(GetString(value), startOneBasedIndex);
        }

        public string Substring(FactValueBase value, int startOneBasedIndex, int length)
        {
            return Substring(GetString(value), startOneBasedIndex, length);
        }

        public string SubstringAfter(string value, string substring)
        {
            // Uses the first ordinal occurrence; an empty substring is found at index 0 and the
            // whole value is returned.
            var index = value.IndexOf(substring, StringComparison.Ordinal);
            if (index < 0)
            {
                return string.Empty;
            }

            return value.Substring(index + substring.Length);
        }

        public bool Matches(FactValueBase value, string pattern) => Matches(GetString(value), pattern);

        /// <summary>
        /// Uses .NET regex syntax without implicit anchors, so a pattern matches anywhere in the
        /// value unless it contains ^ and $.
        /// </summary>
        public bool Matches(string value, string pattern) => Regex.IsMatch(value, pattern);

        /// <summary>
        /// Measures only the first actual value of the fact.
        /// </summary>
        public int StringLength(FactValueBase value) => value.GetActualValue().First().Length;

        public int StringLength(string value) => value.Length;

        /// <summary>
        /// Single throws unless the fact yields exactly one actual value.
        /// </summary>
        public string NormalizeSpace(FactValueBase value) => NormalizeSpace(value.GetActualValue().Single());

        /// <summary>
        /// The ends lose all leading and trailing whitespace, but inside only space runs collapse,
        /// so "  a   b " becomes "a b".
        /// </summary>
        public string NormalizeSpace(string value) => value
            .TrimStart()
            .TrimEnd()
            .Into(v => MultipleSpacesRegex.Replace(v, " "));

        /// <summary>
        /// Counts the fact ids involved in the value, not the number of values it holds.
        /// </summary>
        public int Count(FactValueBase value) => value.GetInvolvedFactIds().Count();

        public int Count(IEnumerable<string> values) => values.Count();

        /// <summary>
        /// Adds the per-value counts, so two facts with three and two involved ids give 5.
        /// </summary>
        public int Count(IEnumerable<FactValueBase> values) => values.Select(Count).Sum();

        public int Count(params FactValueBase[] values) => Count(values.AsEnumerable());

        /// <summary>
        /// True when at least one fact id is involved in the value.
        /// </summary>
        public bool Exists(FactValueBase value)
        {
            return Count(value) > 0;
        }

        /// <summary>
        /// Only a FactValueSet is accepted. Duplicates are removed using FactValueBase equality,
        /// and the result is evaluated lazily.
        /// </summary>
        public IEnumerable<FactValueBase> DistinctValues(FactValueBase value)
        {
            var factValueSet = value as FactValueSet;
            if (factValueSet is null)
            {
                throw new ArgumentException($"Unsupported '{value.GetType().Name}' value type");
            }

            return factValueSet.Values.Distinct();
        }

        //// Date/time functions

        public DateValue Date(DateTime value) => new DateValue(value);

        /// <summary>
        /// Parsing uses the invariant culture, so month and day order does not depend on the
        /// machine locale.
        /// </summary>
        public DateValue Date(string value) => new DateValue(DateTime.Parse(value, CultureInfo.InvariantCulture));

        /// <summary>
        /// A direct cast that throws InvalidCastException for any value that is not a DateValue.
        /// </summary>
        public DateValue Date(FactValueBase value) => (DateValue)value;

        public TimeSpan DayTimeDuration(string durationString)
        {
            var match = DayTimeDurationRegex.Match(durationString);
            if (!match.Success)
            {
                throw new ArgumentException("Parameter durationString is not well formed.");
            }

            // Hours, minutes and seconds are read only when T is present. "P1DT2H30M" gives
            // 1.02:30:00, while "P2M" matches minutes=2 without T and so gives TimeSpan.Zero.
            var timeSpan = IsNonEmptyGroup(match, "hasTime")
                ? new TimeSpan(GetGroupValue(match, "days"), GetGroupValue(match, "hours"), GetGroupValue(match, "minutes"), GetGroupValue(match, "seconds"))
                : new TimeSpan(GetGroupValue(match, "days"), 0, 0, 0, 0);

            // A leading minus negates the whole duration, so "-P1D" gives -1 day.
            return IsNonEmptyGroup(match, "sign") ? timeSpan.Negate() : timeSpan;
        }

        /// <summary>
        /// The year-month form is read by XmlConvert, which counts a year as 365 days and a month as
        /// 30 days.
        /// </summary>
        public TimeSpan YearMonthDuration(string durationString) => XmlConvert.ToTimeSpan(durationString);

        /// <summary>
        /// A null date gives 0 instead of throwing; the same holds for the month and day functions
        /// below.
        /// </summary>
        public int YearFromDate(DateValue dateValue) => dateValue?.Value.Year ?? 0;

        public int MonthFromDate(DateValue dateValue) => dateValue?.Value.Month ?? 0;

        public int DayFromDate(DateValue dateValue) => dateValue?.Value.Day ?? 0;

        /// <summary>
        /// Returns the whole-days component only, so 1.5 days (1.12:00:00) gives 1.
        /// </summary>
        public int DaysFromDuration(TimeSpan duration) => duration.Days;

        /// <summary>
        /// Returns the local machine date at midnight, so the result changes with the day the
        /// validation runs.
        /// </summary>
        public DateTime CurrentDate() => DateTime.Today;

        //// Numeric functions

        public decimal Abs(FactValueBase value) => Math.Abs(GetNumeric(value));

        public decimal Abs(decimal value) => Math.Abs(value);

        public decimal Floor(FactValueBase value) => Math.Floor(GetNumeric(value));

        public decimal Floor(decimal value) => Math.Floor(value);

        public decimal Ceiling(FactValueBase value) => Math.Ceiling(GetNumeric(value));

        public decimal Ceiling(decimal value) => Math.Ceiling(value);

        public decimal Round(FactValueBase value) => Round(GetNumeric(value));

        /// <summary>
        /// Halves round toward positive infinity. Math.Round with AwayFromZero handles the
        /// non-negative case, and negative exact halves are then moved up by one. For -2.6, the
        /// rounded value is -3 and the difference is 0.4, so -3 stays.
        /// </summary>
        public decimal Round(decimal value)
        {
            const decimal PointFiveLimitValue = 0.5M;
            decimal roundedValue = Math.Round(value, MidpointRounding.AwayFromZero);

            // There is no need checking value for '.5' denominator in case when number is not negative
            if (value >= 0)
            {
                return roundedValue;
            }

            // Otherwise, we should return denominator corrected value
            // -1.5 = -1
            // -2.5 = -2
            return (value - roundedValue == PointFiveLimitValue) ? roundedValue + 1 : roundedValue;
        }

        /// <summary>
        /// Each argument is cast to NumericValue, so a set throws InvalidCastException. An empty
        /// argument list makes Min throw InvalidOperationException; Max below behaves the same way.
        /// </summary>
        public decimal Min(params FactValueBase[] values) => values.Cast<NumericValue>().Select(x => x.Value).Min();

        public decimal Min(params decimal[] values) => values.Min();

        /// <summary>
        /// The int is widened to decimal before comparing.
        /// </summary>
        public decimal Min(FactValueBase left, int right) => Math.Min(GetNumeric(left), right);

        public decimal Min(FactValueBase left, decimal right) => Math.Min(GetNumeric(left), right);

        public decimal Min(decimal left, int right) => Math.Min(left, right);

        public decimal Min(int left, decimal right) => Math.Min(left, right);

        public decimal Min(decimal left, decimal right) => Math.Min(left, right);

        /// <summary>
        /// GetNumerics flattens sets and turns an empty string or an empty fallback into zero. For
        /// example, Min(5, emptyString) gives 0.
        /// </summary>
        public decimal Min(decimal left, params FactValueBase[] values) =>
            left.Yield().Concat(values.SelectMany(GetNumerics)).Min();

        /// <summary>
        /// The first argument goes through GetNumeric, so it must be a single NumericValue and
        /// cannot be a set.
        /// </summary>
        public decimal Min(FactValueBase left, params decimal[] values) =>
            GetNumeric(left).Yield().Concat(values).Min();

        public decimal Max(params FactValueBase[] values) => values.Cast<NumericValue>().Select(x => x.Value).Max();

        public decimal Max(params decimal[] values) => values.Max();

        public decimal Max(FactValueBase left, decimal right) => Math.Max(GetNumeric(left), right);

        public decimal Max(FactValueBase left, int right) => Math.Max(GetNumeric(left), right);

        public decimal Max(decimal left, int right) => Math.Max(left, right);

        public decimal Max(int left, decimal right) => Math.Max(left, right);

        public decimal Max(decimal left, decimal right) => Math.Max(left, right);

        public decimal Max(decimal left, params FactValueBase[] values) =>
            left.Yield().Concat(values.SelectMany(GetNumerics)).Max();

        public decimal Max(FactValueBase left, params decimal[] values) =>
            GetNumeric(left).Yield().Concat(values).Max();

        /// <summary>
        /// Empty strings and fallbacks each add a 0 and also count toward the divisor, so Avg(10,
        /// empty) gives 5.
        /// </summary>
        public decimal Avg(params FactValueBase[] values) =>
            values.SelectMany(GetNumerics).Average();

        public decimal Sum(params decimal[] values) => values.Sum();

        /// <summary>
        /// Sets contribute every member, so a set {1, 2} plus a numeric 3 gives 6.
        /// </summary>
        public decimal Sum(params FactValueBase[] values) => values.SelectMany(GetNumerics).Sum();

        public decimal Sum(decimal left, params FactValueBase[] values) =>
            left.Yield().Concat(values.SelectMany(GetNumerics)).Sum();

        public decimal Sum(FactValueBase left, params decimal[] values) =>
            GetNumerics(left).Concat(values).Sum();

        public decimal Sum(FactValueBase fv1, decimal value, params FactValueBase[] fvs) =>
            GetNumerics(fv1).Concat(value).Concat(fvs.SelectMany(GetNumerics)).Sum();

        /// <summary>
        /// C# params allows only one trailing array of a single type. Each fixed mix of fact values
        /// and decimals therefore needs its own overload, and the order in which the parts are
        /// concatenated does not change the sum.
        /// </summary>
        public decimal Sum(FactValueBase fv1, decimal v1, decimal v2, decimal v3, decimal v4, decimal v5, decimal v6, decimal v7, FactValueBase fv2, params decimal[] values) =>
            new[] { fv1, fv2 }.SelectMany(GetNumerics).Concat(new[] { v1, v2, v3, v4, v5, v6, v7 }).Concat(values).Sum();

        public decimal Sum(FactValueBase fv1, decimal v1, decimal v2, decimal v3, decimal v4, decimal v5, decimal v6, decimal v7, decimal v8, FactValueBase fv2, params decimal[] values) =>
            new[] { fv1, fv2 }.SelectMany(GetNumerics).Concat(new[] { v1, v2, v3, v4, v5, v6, v7, v8 }).Concat(values).Sum();

        public decimal Sum(FactValueBase fv1, decimal v1, decimal v2, decimal v3, decimal v4, decimal v5, decimal v6, decimal v7, decimal v8, decimal v9, decimal v10, decimal v11, decimal v12, FactValueBase fv2, params decimal[] values) =>
            new[] { fv1, fv2 }.SelectMany(GetNumerics).Concat(new[] { v1, v2, v3, v4, v5, v6, v7, v8, v9, v10, v11, v12 }).Concat(values).Sum();

        public decimal Sum(FactValueBase fv1, decimal value, FactValueBase fv2, params decimal[] values) =>
            GetNumerics(fv1).Concat(value).Concat(GetNumerics(fv2)).Concat(values).Sum();

        public decimal Sum(FactValueBase fv1, FactValueBase fv2, decimal v1, decimal v2, params FactValueBase[] fvs) =>
            new[] { fv1, fv2 }.SelectMany(GetNumerics).Concat(new[] { v1, v2 }).Concat(fvs.SelectMany(GetNumerics)).Sum();

        public decimal Sum(FactValueBase fv1, FactValueBase fv2, FactValueBase fv3, decimal v1, decimal v2, params FactValueBase[] fvs) =>
            new[] { fv1, fv2, fv3 }.SelectMany(GetNumerics).Concat(new[] { v1, v2 }).Concat(fvs.SelectMany(GetNumerics)).Sum();

        public decimal Sum(FactValueBase fv1, FactValueBase fv2, FactValueBase fv3, FactValueBase fv4, FactValueBase fv5, decimal v1, decimal v2, decimal v3, decimal v4, decimal v5, params FactValueBase[] fvs) =>
            new[] { fv1, fv2, fv3, fv4, fv5 }.SelectMany(GetNumerics).Concat(new[] { v1, v2, v3, v4, v5 }).Concat(fvs.SelectMany(GetNumerics)).Sum();

        public decimal Sum(FactValueBase fv1, FactValueBase fv2, params decimal[] values) =>
            GetNumerics(fv1).Concat(GetNumerics(fv2)).Concat(values).Sum();

        public decimal Sum(FactValueBase fv1, FactValueBase fv2, FactValueBase fv3, params decimal[] values) =>
            new[] { fv1, fv2, fv3 }.SelectMany(GetNumerics).Concat(values).Sum();

        public decimal Sum(FactValueBase fv1, FactValueBase fv2, FactValueBase fv3, FactValueBase fv4, params decimal[] values) =>
            new[] { fv1, fv2, fv3, fv4 }.SelectMany(GetNumerics).Concat(values).Sum();

        public decimal Sum(FactValueBase fv1, FactValueBase fv2, FactValueBase fv3, FactValueBase fv4, FactValueBase fv5, params decimal[] values) =>
            new[] { fv1, fv2, fv3, fv4, fv5 }.SelectMany(GetNumerics).Concat(values).Sum();

        public decimal Sum(FactValueBase fv1, FactValueBase fv2, FactValueBase fv3, FactValueBase fv4, FactValueBase fv5, FactValueBase fv6, FactValueBase fv7, params decimal[] values) =>
            new[] { fv1, fv2, fv3, fv4, fv5, fv6, fv7 }.SelectMany(GetNumerics).Concat(values).Sum();

        public decimal Sum(FactValueBase fv1, FactValueBase fv2, FactValueBase fv3, FactValueBase fv4, FactValueBase fv5, FactValueBase fv6, FactValueBase fv7, FactValueBase fv8, params decimal[] values) =>
            new[] { fv1, fv2, fv3, fv4, fv5, fv6, fv7, fv8 }.SelectMany(GetNumerics).Concat(values).Sum();

        public decimal Sum(FactValueBase fv1, FactValueBase fv2, FactValueBase fv3, FactValueBase fv4, FactValueBase fv5, FactValueBase fv6, FactValueBase fv7, FactValueBase fv8, FactValueBase fv9, params decimal[] values) =>
            new[] { fv1, fv2, fv3, fv4, fv5, fv6, fv7, fv8, fv9 }.SelectMany(GetNumerics).Concat(values).Sum();

        public decimal Sum(FactValueBase fv1, FactValueBase fv2, FactValueBase fv3, FactValueBase fv4, FactValueBase fv5, FactValueBase fv6, FactValueBase fv7, FactValueBase fv8, FactValueBase fv9, FactValueBase fv10, FactValueBase fv11, params decimal[] values) =>
            new[] { fv1, fv2, fv3, fv4, fv5, fv6, fv7, fv8, fv9, fv10, fv11 }.SelectMany(GetNumerics).Concat(values).Sum();

        public decimal Sum(FactValueBase fv1, FactValueBase fv2, FactValueBase fv3, FactValueBase fv4, FactValueBase fv5, FactValueBase fv6, FactValueBase fv7, FactValueBase fv8, FactValueBase fv9, FactValueBase fv10, FactValueBase fv11, FactValueBase fv12, FactValueBase fv13, FactValueBase fv14, params decimal[] values) =>
            new[] { fv1, fv2, fv3, fv4, fv5, fv6, fv7, fv8, fv9, fv10, fv11, fv12, fv13, fv14 }.SelectMany(GetNumerics).Concat(values).Sum();

        public decimal Sum(FactValueBase fv1, FactValueBase fv2, decimal v1, decimal v2, FactValueBase fv3) => new[] { fv1, fv2, fv3 }.SelectMany(GetNumerics).Concat(v1).Concat(v2).Sum();

        public decimal Sum(FactValueBase fv1, FactValueBase fv2, FactValueBase fv3, decimal v1, decimal v2, FactValueBase fv4) => new[] { fv1, fv2, fv3, fv4 }.SelectMany(GetNumerics).Concat(v1).Concat(v2).Sum();

        public decimal Sum(FactValueBase fv1, FactValueBase fv2, FactValueBase fv3, FactValueBase fv4, FactValueBase fv5, decimal v1, decimal v2, decimal v3, decimal v4, decimal v5, FactValueBase fv6) => new[] { fv1, fv2, fv3, fv4, fv5, fv6 }.SelectMany(GetNumerics).Concat(new[] { v1, v2, v3, v4, v5 }).Sum();

        public decimal Sum(FactValueBase fv1, decimal v1, FactValueBase fv2, decimal v2) => GetNumerics(fv1).Concat(v1).Concat(GetNumerics(fv2)).Concat(v2).Sum();

        /// <summary>
        /// The absolute value is taken per flattened element, so 3 and -4 give 7 rather than 1.
        /// </summary>
        public decimal SumAbs(params FactValueBase[] values) => values.SelectMany(GetNumerics).Sum(x => Math.Abs(x));

        // if ($base <= 0) then 0 else exponent(base, numerator div denominator)
        public decimal Exp(decimal @base, decimal numerator, decimal denominator) =>
            @base <= 0 ? 0 : (decimal)Math.Pow((double)@base, (double)(numerator / denominator));

        //// QName functions

        public string LocalNameFromQName(FactValueBase value) => GetString(value).Into(LocalNameFromQName);

        /// <summary>
        /// Keeps the text after the last colon, so "ns:Name" gives "Name" and a name with no prefix
        /// is returned whole.
        /// </summary>
        public string LocalNameFromQName(string qname) => qname.Split(new[] { ':' }).Last();

        //// Helper functions

        private static string GetString(FactValueBase value)
        {
            // Null maps to an empty string and dates use their own string form. Numerics and sets
            // are rejected here.
            switch (value)
            {
                case null: return string.Empty;
                case StringValue stringValue: return stringValue.Value;
                case DateValue dateValue: return dateValue.GetValueString();
                default: throw new InvalidOperationException($"Unsupported '{value.GetType().Name}' value type");
            }
        }

        /// <summary>
        /// A hard cast, so a non-numeric value throws InvalidCastException.
        /// </summary>
        private static decimal GetNumeric(FactValueBase value) => ((NumericValue)value).Value;

        private static IEnumerable<decimal> GetNumerics(FactValueBase value)
        {
            // A set is cast element by element, so a non-numeric member throws when it is
            // enumerated. Null matches no type pattern and ends in the default branch.
            switch (value)
            {
                case NumericValue numericValue:
                    return numericValue.Value.Yield();
                case FactValueSet factValueSet:
                    return factValueSet.Values.Select(GetNumeric);
                // An empty string or an empty fallback stands for zero, so a missing fact adds 0
                // to a sum. A non-empty string throws.
                case StringValue stringValue when string.IsNullOrEmpty(stringValue.Value):
                case FallbackValue fallbackValue when fallbackValue.IsEmpty:
                    return decimal.Zero.Yield();
                default:
                    throw new InvalidOperationException("Numeric value is expected");
            }
        }

        /// <summary>
        /// A group that did not take part in the match has an empty Value, so it reads as absent.
        /// </summary>
        private static bool IsNonEmptyGroup(Match match, string groupMame) => !string.IsNullOrEmpty(match.Groups[groupMame].Value);

        /// <summary>
        /// An absent group yields 0. Digits too large for int make int.Parse throw
        /// OverflowException.
        /// </summary>
        private static int GetGroupValue(Match match, string groupMame) => IsNonEmptyGroup(match, groupMame) ? int.Parse(match.Groups[groupMame].Value) : 0;
    }
}

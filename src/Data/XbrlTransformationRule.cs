/*
 * Describes how a tagged value is formatted: a named numeric or date pattern with a culture,
 * separators, and an optional language and validation regex. GetXbrlTransformationRules builds and
 * caches the three standard rules (number, long date, short date) per culture, while the Builder
 * produces other rules. GetFormatProvider turns a rule into a NumberFormatInfo or a cached
 * DateTimeFormatInfo. Equals and GetHashCode both treat name, culture, format string and display
 * label as identity.
 */
namespace Data
{
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Text.RegularExpressions;

    using Common;
    using Common.Extensions;

    using EnsureThat;

    using Properties;

    using SuccincT.Functional;
    using SuccincT.Options;

    using Interfaces;

    public sealed class XbrlTransformationRule : IEquatable<XbrlTransformationRule>, IXbrlTransformationRule, ICloneable
    {
        public string FormatString { get; set; }

        public string Name { get; set; }

        public string DisplayLabel { get; set; }

        public Enums.DataType DataType { get; set; }

        public string ThousandsSeparator { get; set; }

        public string DecimalSeparator { get; set; }

        public string Culture { get; set; }

        public Option<string> FormatStringStart { get; set; }

        /// <summary>
        /// True only for rules given a validation regex; the three standard rules from
        /// GetXbrlTransformationRules never set one, so they report false.
        /// </summary>
        public bool IsNewFormatRule => ValidValueRegex.HasValue;

        #region Type members

        public Option<string> Lang { get; set; } = Option<string>.None();

        public Option<Regex> ValidValueRegex { get; set; } = Option<Regex>.None();

        /// <summary>
        /// Strips a three- or four-letter day-of-week token with the punctuation and spaces after
        /// it. For the en-US long pattern "dddd, MMMM d, yyyy" the match is "dddd, ", leaving "MMMM
        /// d, yyyy". A pattern with only "d" or "dd" is untouched, and the match is case-sensitive.
        /// </summary>
        private static readonly Regex DayOfWeekRegex = new Regex(@"(?<separator>[^a-z]?\s*)?d{3,4}((separator)|[^a-z]?\s*)", RegexOptions.Compiled);
        private static readonly ConcurrentDictionary<string, IFormatProvider> DateTimeFormatByCulture = new ConcurrentDictionary<string, IFormatProvider>();
        /// <summary>
        /// Standard rule lists keyed by culture name joined with the custom date format; entries
        /// are never removed, so each distinct key stays cached for the life of the process.
        /// </summary>
        private static readonly ConcurrentDictionary<string, IList<XbrlTransformationRule>> RulesByCultureString = new ConcurrentDictionary<string, IList<XbrlTransformationRule>>();

        #endregion

        public const string LongDateRuleName = "long";
        public const string ShortDateRuleName = "short";
        public const string NumericRuleName = "numeric";

        private XbrlTransformationRule() { }

        /// <summary>
        /// Used only by Builder.Build; copies every builder value, while DisplayLabel is not
        /// carried by the builder and stays null.
        /// </summary>
        private XbrlTransformationRule(Builder builder)
        {
            Name = builder.Name;
            Culture = builder.Culture;
            DataType = builder.DataType;

            FormatString = builder.FormatString;
            ThousandsSeparator = builder.ThousandsSeparator;
            DecimalSeparator = builder.DecimalSeparator;
            FormatStringStart = builder.FormatStringStart;
            Lang = builder.Lang;
            ValidValueRegex = builder.ValidValueRegex;
        }

        /// <summary>
        /// Returns a fresh list on each call, so callers may add or remove items without touching
        /// the cache, but the rules inside are shared instances. A null custom format adds nothing
        /// to the key, so "en-US" with null and with "" share one entry.
        /// </summary>
        public static List<XbrlTransformationRule> GetXbrlTransformationRules(CultureInfo culture, string customDateFormatString)
        {
            var cacheKey = culture.Name + customDateFormatString;

            if (RulesByCultureString.TryGetValue(cacheKey, out var preexistingValue))
            {
                return preexistingValue.ToList();
            }

            // build
            var transformationRules = new List<XbrlTransformationRule>
                                            {
                                                GetNumericRule(culture),
                                                GetLongDateRule(culture, customDateFormatString),
                                                GetShortDateRule(culture)
                                            };
            // If another thread stored this key first, TryAdd fails and the cache keeps that
            // thread's list, while this call still returns a copy of its own equal list.
            RulesByCultureString.TryAdd(cacheKey, transformationRules);

            return transformationRules.ToList();
        }

        /// <summary>
        /// Numeric rules get a new NumberFormatInfo per call holding this rule's separators over
        /// invariant defaults; date rules get the cached culture format; any other data type yields
        /// null.
        /// </summary>
        public IFormatProvider GetFormatProvider()
        {
            switch (DataType)
            {
                case Enums.DataType.Date:
                    return GetDateTimeFormat();
                case Enums.DataType.Numeric:
                    return new NumberFormatInfo
                    {
                        NumberDecimalSeparator = DecimalSeparator,
                        NumberGroupSeparator = ThousandsSeparator
                    };
                default:
                    return null;
            }
        }

        /// <summary>
        /// Formats 31 December of the current year with the given pattern, a fixed sample date used
        /// as the preview in a rule's display label.
        /// </summary>
        public static string GetDefaultDateInStringFormat(string format, IFormatProvider formatProvider)
        {
            var defaultDate = new DateTime(DateTime.Now.Year, 12, 31);
            return defaultDate.ToString(format, formatProvider);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as XbrlTransformationRule);
        }

        /// <summary>
        /// Hashes the same four values Equals compares, joined into one string, so equal rules
        /// always share a hash code.
        /// </summary>
        public override int GetHashCode()
        {
            return (Culture + FormatString + DisplayLabel + Name).GetHashCode();
        }

        public override string ToString()
        {
            return DisplayLabel;
        }

        /// <summary>
        /// DataType, separators, language and regex are ignored, so two rules differing only in
        /// those count as equal.
        /// </summary>
        public bool Equals(XbrlTransformationRule other)
        {
            return other != null &&
                   Name == other.Name &&
                   Culture == other.Culture &&
                   FormatString == other.FormatString &&
                   DisplayLabel == other.DisplayLabel;
        }

        /// <summary>
        /// Copies every property, including DisplayLabel; any Regex held in ValidValueRegex is the
        /// same instance as in the source.
        /// </summary>
        public object Clone()
        {
            return new XbrlTransformationRule
                {
                    Name = Name,
                    Culture = Culture,
                    DisplayLabel = DisplayLabel,
                    DataType = DataType,

                    FormatString = FormatString,
                    ThousandsSeparator = ThousandsSeparator,
                    DecimalSeparator = DecimalSeparator,
                    FormatStringStart = FormatStringStart,
                    Lang = Lang,
                    ValidValueRegex = ValidValueRegex
                };
        }

        /// <summary>
        /// Cached per Culture string; the CultureInfo constructor throws for an unknown culture
        /// name, and a null Culture fails as a null dictionary key.
        /// </summary>
        private IFormatProvider GetDateTimeFormat()
        {
            return DateTimeFormatByCulture.GetOrAdd(
                this.Culture,
                c => new CultureInfo(c).DateTimeFormat);
        }

        /// <summary>
        /// The pattern "##,0" groups thousands and shows no decimals; with en-US separators
        /// 1234567.8 formats as "1,234,568".
        /// </summary>
        private static XbrlTransformationRule GetNumericRule(CultureInfo culture)
        {
            return new XbrlTransformationRule
            {
                Name = NumericRuleName,
                FormatString = "##,0",
                DataType = Enums.DataType.Numeric,
                DisplayLabel = "Number",
                ThousandsSeparator = culture.NumberFormat.NumberGroupSeparator,
                DecimalSeparator = culture.NumberFormat.NumberDecimalSeparator,
                Culture = culture.Name
            };
        }

        /// <summary>
        /// An empty or null custom format falls back to the culture's long date pattern; either way
        /// day-of-week tokens are removed before the pattern is stored and used for the label
        /// preview.
        /// </summary>
        private static XbrlTransformationRule GetLongDateRule(CultureInfo culture, string customDateFormatString)
        {
            var formatString = string.IsNullOrEmpty(customDateFormatString) ?
                culture.DateTimeFormat.LongDatePattern :
                customDateFormatString;

            formatString = DayOfWeekRegex.Replace(formatString, string.Empty);
            return new XbrlTransformationRule
            {
                Name = LongDateRuleName,
                FormatString = formatString,
                DataType = Enums.DataType.Date,
                DisplayLabel = Resources.XBRLTransformationRuleLongDate + GetDefaultDateInStringFormat(formatString, culture.DateTimeFormat),
                Culture = culture.Name
            };
        }

        private static XbrlTransformationRule GetShortDateRule(CultureInfo culture)
        {
            return new XbrlTransformationRule
            {
                Name = ShortDateRuleName,
                FormatString = culture.DateTimeFormat.ShortDatePattern,
                DataType = Enums.DataType.Date,
                DisplayLabel = Resources.XBRLTransformationRuleShortDate + GetDefaultDateInStringFormat(culture.DateTimeFormat.ShortDatePattern, culture.DateTimeFormat),
                Culture = culture.Name
            };
        }

        #region Builder

        /// <summary>
        /// Fluent builder for rules beyond the standard three: name and culture are fixed at
        /// construction, each With method sets one value and returns the same builder, and every
        /// Build call makes a separate rule.
        /// </summary>
        public class Builder
        {
            public string Name { get; }
            public string Culture { get; }

            public string FormatString { get; private set; }
            public Enums.DataType DataType { get; private set; }
            public string ThousandsSeparator { get; private set; }
            public string DecimalSeparator { get; private set; }
            public Option<string> FormatStringStart { get; private set; } = Option<string>.None();
            public Option<string> Lang { get; private set; } = Option<string>.None();
            public Option<Regex> ValidValueRegex { get; private set; } = Option<Regex>.None();

            public Builder(string name, string culture)
            {
                this.Name = name;
                this.Culture = culture;
            }

            public Builder WithDataType(Enums.DataType dataType)
            {
                this.DataType = dataType;
                return this;
            }

            public Builder WithFormatString(string formatString)
            {
                this.FormatString = formatString;
                return this;
            }

            public Builder WithThousandsSeparator(string thousandsSeparator)
            {
                this.ThousandsSeparator = thousandsSeparator;
                return this;
            }

            public Builder WithDecimalSeparator(string decimalSeparator)
            {
                this.DecimalSeparator = decimalSeparator;
                return this;
            }

            public Builder WithFormatStringStart(string formatStringStart)
            {
                this.FormatStringStart = formatStringStart.AsStringOption();
                return this;
            }

            public Builder WithLanguageCode(string language)
            {
                this.Lang = language.AsStringOption();
                return this;
            }

            public Builder WithValidValueRegex(Regex validValueRegex)
            {
                this.ValidValueRegex = validValueRegex.ToOption();
                return this;
            }

            public XbrlTransformationRule Build()
            {
                return new XbrlTransformationRule(this);
            }
        }

        #endregion Builder
    }
}

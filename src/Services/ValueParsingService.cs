/*
 * Turns text into a typed IComparable picked by a CLR type name such as "System.Int32", returning
 * null instead of throwing when the text does not parse or the name is not handled. Callers can
 * parse with invariant culture, with a given format provider, or with a given provider and then
 * retry with the invariant provider of the same kind. When a taxonomy id and data type are given,
 * the base type name is first looked up through the taxonomy service, the only state, set once in
 * the constructor.
 */
using System;
using System.Globalization;
using System.Linq;
using Common.Extensions;
using EnsureThat;
using Services.Contracts;
using Services.Contracts.Taxonomy;
using TaxonomyData;

namespace Services
{
    /// <summary>
    /// A stateless helper class for parsing culture-dependent data
    /// </summary>
    internal sealed class ValueParsingService : IValueParsingService
    {
        /// <summary>
        /// Numbers may carry surrounding whitespace, a leading sign, a decimal point and group
        /// separators; exponents, currency symbols, parentheses and hex are rejected, so "1e3"
        /// yields null for every numeric type.
        /// </summary>
        private const NumberStyles DefaultNumberStyle =
            NumberStyles.AllowLeadingWhite
            | NumberStyles.AllowTrailingWhite
            | NumberStyles.AllowLeadingSign
            | NumberStyles.AllowDecimalPoint
            | NumberStyles.AllowThousands;

        private readonly ITaxonomyService _taxonomyService;

        public ValueParsingService(ITaxonomyService taxonomyService)
        {
            // Fails at construction on null, since the lookups below dereference the service
            // without checks.
            Ensure.That(taxonomyService, nameof(taxonomyService)).IsNotNull();

            _taxonomyService = taxonomyService;
        }

        public IComparable TryParseInvariantValue(string text, string baseType)
        {
            // The string overload gives null for String, Boolean, QName and unknown names; those
            // branches never read the provider, so null is harmless there.
            var formatProvider = GetInvariantFormatProvider(baseType);
            return TryParseCulturedValue(text, baseType, formatProvider);
        }

        public IComparable TryParseCulturedOrInvariantValue(string text, string taxonomyId, string dataType, IFormatProvider formatProvider)
        {
            // Null when no type matches, which makes the base type null, so the first parse
            // returns null and the fallback decides the outcome.
            var xbrlType = TryGetXbrlType(taxonomyId, dataType);
            return TryParseCulturedOrInvariantValue(text, xbrlType?.BaseType, formatProvider);
        }

        public IComparable TryParseCulturedOrInvariantValue(string text, string baseType, IFormatProvider formatProvider)
        {
            var culturedValue = TryParseCulturedValue(text, baseType, formatProvider);
            // The fallback runs whenever the first parse yields null, including for unknown base
            // types, and requires formatProvider to be a DateTimeFormatInfo or NumberFormatInfo: a
            // CultureInfo makes GetInvariantFormatProvider throw ArgumentException, even if the
            // text would never parse.
            return culturedValue ?? TryParseCulturedValue(text, baseType, GetInvariantFormatProvider(formatProvider));
        }

        // FormatProvider must match baseType! (DateTime / numeric)
        public IComparable TryParseCulturedValue(string value, string baseType, IFormatProvider formatProvider)
        {
            // Matches exact, case-sensitive names; "System.Integer" is read as Int32, and null or
            // unlisted names fall to default and return null. A provider of the wrong kind is not
            // rejected: .NET then uses the current culture's format instead.
            switch (baseType)
            {
                case "System.String":
                    // Text comes back untouched, so null, empty or padded strings pass through
                    // without trimming.
                    return value;
                case "System.Int64":
                    {
                        long result;
                        if (!long.TryParse(value, DefaultNumberStyle, formatProvider, out result))
                        {
                            return null;
                        }
                        return result;
                    }
                case "System.UInt64":
                    {
                        ulong result;
                        // The sign is allowed, but "-1" is outside the unsigned range and yields
                        // null.
                        if (!ulong.TryParse(value, DefaultNumberStyle, formatProvider, out result))
                        {
                            return null;
                        }
                        return result;
                    }
                case "System.Integer":
                case "System.Int32":
                    {
                        int result;
                        if (!int.TryParse(value, DefaultNumberStyle, formatProvider, out result))
                        {
                            return null;
                        }
                        return result;
                    }
                case "System.UInt32":
                    {
                        uint result;
                        if (!uint.TryParse(value, DefaultNumberStyle, formatProvider, out result))
                        {
                            return null;
                        }
                        return result;
                    }
                case "System.Int16":
                    {
                        short result;
                        if (!short.TryParse(value, DefaultNumberStyle, formatProvider, out result))
                        {
                            return null;
                        }
                        return result;
                    }
                case "System.UInt16":
                    {
                        ushort result;
                        if (!ushort.TryParse(value, DefaultNumberStyle, formatProvider, out result))
                        {
                            return null;
                        }
                        return result;
                    }
                case "System.Byte":
                    {
                        byte result;
                        // Out-of-range input such as "300" fails TryParse and yields null rather
                        // than throwing OverflowException.
                        if (!byte.TryParse(value, DefaultNumberStyle, formatProvider, out result))
                        {
                            return null;
                        }
                        return result;
                    }
                case "System.SByte":
                    {
                        sbyte result;
                        if (!sbyte.TryParse(value, DefaultNumberStyle, formatProvider, out result))
                        {
                            return null;
                        }
                        return result;
                    }
                case "System.Single":
                    {
                        float result;
                        if (!float.TryParse(value, DefaultNumberStyle, formatProvider, out result))
                        {
                            return null;
                        }
                        return result;
                    }
                case "System.Double":
                    {
                        double result;
                        if (!double.TryParse(value, DefaultNumberStyle, formatProvider, out result))
                        {
                            return null;
                        }
                        return result;
                    }
                case "System.Decimal":
                    {
                        decimal result;
                        if (!decimal.TryParse(value, DefaultNumberStyle, formatProvider, out result))
                        {
                            return null;
                        }
                        return result;
                    }
                case "System.Boolean":
                    {
                        bool result;
                        // Ignores both provider and number style; accepts "true" or "false" in any
                        // letter case with surrounding whitespace, while "1" or "yes" yields null.
                        if (!bool.TryParse(value, out result))
                        {
                            return null;
                        }
                        return result;
                    }
                case "Data.QName":
                    {
                        Data.QName result;
                        // The format provider plays no part here; parsing rests entirely on
                        // QName.TryParse.
                        if (!Data.QName.TryParse(value, out result))
                        {
                            return null;
                        }
                        return result;
                    }
                case "System.DateTime":
                    {
                        DateTime result;
                        // With DateTimeStyles.None a time-only text gets the current date, and the
                        // result's Kind follows the text rather than being forced to UTC or local.
                        if (!DateTime.TryParse(value, formatProvider, DateTimeStyles.None, out result))
                        {
                            return null;
                        }
                        return result;
                    }
                default:
                    return null;
            }
        }

        private XbrlCustomType TryGetXbrlType(string taxonomyId, string dataType)
        {
            // Without a taxonomy id the global base types are searched by exact TypeName;
            // otherwise that taxonomy's types are matched by name. Either way the first match wins
            // and null means none.
            if (string.IsNullOrWhiteSpace(taxonomyId))
            {
                return _taxonomyService.GetBaseTypes().FirstOrDefault(t => t.TypeName == dataType);
            }

            return _taxonomyService.GetTaxonomy(taxonomyId).GetTypesByName(dataType).FirstOrDefault();
        }

        /// <summary>
        /// Get the correct invariant format provider depending on the format provider instance
        /// </summary>
        private static IFormatProvider GetInvariantFormatProvider(IFormatProvider culturedFormatProvider)
        {
            // Keeps the kind of the given provider so the retry parses the same kind of value.
            // null reaches the default branch, where calling GetType on it throws
            // NullReferenceException.
            switch (culturedFormatProvider)
            {
                case DateTimeFormatInfo _:
                    return CultureInfo.InvariantCulture.DateTimeFormat;
                case NumberFormatInfo _:
                    return CultureInfo.InvariantCulture.NumberFormat;
                default:
                    throw new ArgumentException($"Unsupported format provider type: {culturedFormatProvider.GetType()}");
            }
        }

        /// <summary>
        /// Get the correct invariant format provider for a given type
        /// </summary>
        private static IFormatProvider GetInvariantFormatProvider(string type)
        {
            // Mirrors the numeric and DateTime cases of TryParseCulturedValue; these names must
            // stay in step with that switch, or a numeric type would get a null provider and parse
            // with the current culture.
            switch (type)
            {
                case "System.Int64":
                case "System.UInt64":
                case "System.Integer":
                case "System.Int32":
                case "System.UInt32":
                case "System.Int16":
                case "System.UInt16":
                case "System.Byte":
                case "System.SByte":
                case "System.Single":
                case "System.Double":
                case "System.Decimal":
                    return CultureInfo.InvariantCulture.NumberFormat;
                case "System.DateTime":
                    return CultureInfo.InvariantCulture.DateTimeFormat;
                default:
                    return null;
            }
        }
    }
}

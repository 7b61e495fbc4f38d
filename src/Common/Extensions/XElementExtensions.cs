/*
 * Reads typed attribute values from XML elements, using XAttribute's explicit conversions, which
 * follow XmlConvert rules. There are three families. The plain Parse methods require the attribute
 * to exist. The OrDefault methods substitute the type's default when it is missing. The TryParse
 * methods return null when it is missing. The OrDefault and ParseString methods are built on the
 * TryParse ones.
 */
using System;
using System.Xml.Linq;

namespace Common.Extensions {
    public static class XElementExtensions {
        /// <summary>
        /// A missing attribute makes these non-nullable casts throw ArgumentNullException, and text
        /// that cannot be converted throws FormatException.
        /// </summary>
        public static bool ParseBoolType(this XElement element, XName name) => (bool) element.Attribute(name);

        public static int ParseIntType(this XElement element, XName name) => (int) element.Attribute(name);

        public static uint ParseUintType(this XElement element, XName name) => (uint) element.Attribute(name);

        public static decimal ParseDecimalType(this XElement element, XName name) => (decimal) element.Attribute(name);

        public static float ParseFloatType(this XElement element, XName name) => (float) element.Attribute(name);
        
        public static Guid ParseGuidType(this XElement element, XName name) => (Guid) element.Attribute(name);

        public static DateTime ParseDateTimeType(this XElement element, XName name) => (DateTime) element.Attribute(name);

        /// <summary>
        /// A missing attribute throws InvalidOperationException naming both the element and the
        /// attribute, which is clearer than the casts above.
        /// </summary>
        public static string ParseStringType(this XElement element, XName name) => element.TryParseStringType(name) ??
            throw new InvalidOperationException($"'{element.Name.LocalName}' must have '{name.LocalName}' attribute");
        
        /// <summary>
        /// Only a missing attribute falls back, to false, 0, Guid.Empty or an empty string. A value
        /// that is present but malformed still throws FormatException.
        /// </summary>
        public static bool ParseBoolTypeOrDefault(this XElement element, XName name)
            => element.TryParseBoolType(name).GetValueOrDefault();

        public static int ParseIntTypeOrDefault(this XElement element, XName name)
            => element.TryParseIntType(name).GetValueOrDefault();

        public static uint ParseUintTypeOrDefault(this XElement element, XName name)
            => element.TryParseUintType(name).GetValueOrDefault();

        public static decimal ParseDecimalTypeOrDefault(this XElement element, XName name)
            => element.TryParseDecimalType(name).GetValueOrDefault();

        public static float ParseFloatTypeOrDefault(this XElement element, XName name)
            => element.TryParseFloatType(name).GetValueOrDefault();

        public static double ParseDoubleTypeOrDefault(this XElement element, XName name)
            => element.TryParseDoubleType(name).GetValueOrDefault();

        public static Guid ParseGuidTypeOrDefault(this XElement element, XName name)
            => element.TryParseGuidType(name) ?? Guid.Empty;

        public static string ParseStringTypeOrDefault(this XElement element, XName name)
            => element.TryParseStringType(name) ?? string.Empty;

        /// <summary>
        /// A nullable cast of a null attribute gives null rather than throwing, which is how an
        /// absent attribute is reported.
        /// </summary>
        public static bool? TryParseBoolType(this XElement element, XName name) => (bool?)element.Attribute(name);

        public static int? TryParseIntType(this XElement element, XName name) => (int?) element.Attribute(name);

        public static uint? TryParseUintType(this XElement element, XName name) => (uint?) element.Attribute(name);

        public static decimal? TryParseDecimalType(this XElement element, XName name) =>
            (decimal?) element.Attribute(name);

        public static float? TryParseFloatType(this XElement element, XName name) => (float?) element.Attribute(name);

        public static double? TryParseDoubleType(this XElement element, XName name) => (double?) element.Attribute(name);

        public static Guid? TryParseGuidType(this XElement element, XName name) => (Guid?) element.Attribute(name);

        public static DateTime? TryParseDateTime(this XElement element, XName name) => (DateTime?) element.Attribute(name);

        public static string TryParseStringType(this XElement element, XName name) => (string) element.Attribute(name);
    }
}

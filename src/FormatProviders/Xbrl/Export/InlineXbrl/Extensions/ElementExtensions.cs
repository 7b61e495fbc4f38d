/*
 * Reads an element attribute as a float option: a missing attribute, or one that does not parse,
 * yields None. Parsing uses the invariant culture, so a dot is always the decimal separator.
 */
using AngleSharp.Dom;
using Common.Extensions;
using SuccincT.Options;
using System.Globalization;

namespace FormatProviders.Xbrl.Export.InlineXbrl.Extensions
{
    internal static class ElementExtensions
    {
        public static Option<float> TryGetFloatAttribute(this IElement element, string name)
        {
            return element.GetAttribute(name)
                .ToOption()
                .FastMap(a => { return float.TryParse(a, NumberStyles.Float, CultureInfo.InvariantCulture.NumberFormat, out float floatValue) ? (Option<float>)floatValue : Option<float>.None(); });
        }
    }
}

/*
 * String helpers for building CSS text: detecting heading style names, making heading tag names,
 * writing single property declarations, and assembling selector blocks from a list of builder
 * callbacks.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;

namespace FormatProviders.Xbrl.Export.InlineXbrl.Helpers
{
    internal static class StyleHelper
    {
        private static readonly Regex HeadingStyleNameRegex = new Regex(@"Heading[1-6]", RegexOptions.Compiled);

        public static bool IsHeadingStyle(this string styleName)
        {
            // The pattern is not anchored, so any name that contains Heading followed by a digit
            // from 1 to 6, such as "MyHeading2Text", also matches.
            return HeadingStyleNameRegex.IsMatch(styleName);
        }

        public static string GetHtmlHeadingTag(this string styleName)
        {
            // Only the last character is used: "Heading3" gives "h3", but an empty string makes
            // Substring throw.
            return "h" + styleName.Substring(styleName.Length - 1);
        }

        public static void AppendProperty(this StringBuilder styleBuilder, string propertyName, string propertyValue)
        {
            styleBuilder.Append(GetProperty(propertyName, propertyValue));
        }

        public static string GetProperty(string property, string value)
        {
            return property + ": " + value + ";";
        }

        public static string GetStyleDefinition(params Action<StringBuilder>[] addStyleValuesList)
        {
            var styleBuilder = new StringBuilder();
            foreach (Action<StringBuilder> addStyleValues in addStyleValuesList)
            {
                addStyleValues(styleBuilder);
            }

            return styleBuilder.ToString();
        }

        public static string GetStyle(string selector, string styleDefinition)
        {
            // For example, GetStyle("p", GetProperty("margin", "0")) returns "p { margin: 0; }".
            return selector + " { " + styleDefinition + " }";
        }
    }
}

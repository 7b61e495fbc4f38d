/*
 * Maps a language code to a pack URI path of a flag image embedded in the entry assembly. Language
 * codes that differ from their flag's country code are translated by a fixed table, and any other
 * code is used directly as the file name. Null input, or a code with no embedded image, yields
 * null.
 */
using System;
using System.Globalization;
using System.Reflection;
using Common.Helpers;

namespace Common.Converters
{
    public class LanguageCodeToImageConverter : ValueConverterBase<LanguageCodeToImageConverter>
    {
        private const String FlagsFolderPathPart = "Images/Countries/16/";
        private const String PngExtensionPathPart = ".png";

        public override Object Convert(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            var countryCode = value?.ToString();
            switch (countryCode)
            {
                case null:
                    return null;
                // Table entries skip the resource check and always return a path.
                case "cs":
                    return GetFullFlagPath("cz");
                case "da":
                    return GetFullFlagPath("dk");
                case "el":
                    return GetFullFlagPath("gr");
                case "en":
                    return GetFullFlagPath("gb");
                case "et":
                    return GetFullFlagPath("ee");
                case "hr":
                    // hr matches the country code of its flag image.
                    return GetFullFlagPath("hr");
                case "sl":
                    return GetFullFlagPath("si");
                case "sv":
                    return GetFullFlagPath("se");
                default:
                    // e.g. "de" gives Images/Countries/16/de.png; the path is lowercased only for
                    // the lookup, while GetFullFlagPath keeps the code's original case.
                    var path = FlagsFolderPathPart + countryCode + PngExtensionPathPart;
                    if (!ResourcesHelper.ResourceExists(Assembly.GetEntryAssembly(), path.ToLower()))
                    {
                        return null;
                    }
                    return GetFullFlagPath(countryCode);
            }
        }

        private static String GetFullFlagPath(String code)
        {
            // Because of the null-conditional, a missing entry assembly gives an empty name, e.g.
            // "/;component/...", instead of an exception.
            return "/" + Assembly.GetEntryAssembly()?.GetName().Name + ";component/" + FlagsFolderPathPart + code + PngExtensionPathPart;
        }
    }
}

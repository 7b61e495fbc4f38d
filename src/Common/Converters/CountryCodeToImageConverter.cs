/*
 * Turns a country code into a pack URI path of a small flag image embedded in the entry assembly,
 * with fixed images for Global and Europe and an earth image when no matching resource exists.
 */
using System;
using System.Globalization;
using System.Reflection;
using Common.Helpers;

namespace Common.Converters
{
    public class CountryCodeToImageConverter : ValueConverterBase<CountryCodeToImageConverter>
    {
        public override Object Convert(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            var appName = "/" + Assembly.GetEntryAssembly().GetName().Name + ";component/";
            var countryCode = value?.ToString();
            switch (countryCode)
            {
                case null:
                    return null;
                case "Global":
                    return appName + "Images/Small/Globe.png";
                case "Europe":
                    return appName + "Images/Countries/16/European Union.png";
                default:
                    // Only the last two characters are kept, so "en-US" becomes "US" and then
                    // "us.png"; codes of two or fewer characters are used whole.
                    var lastTwoChars = countryCode.Length > 2 ? countryCode.Substring(countryCode.Length - 2) : countryCode;
                    var imagePath = "Images/Countries/16/" + lastTwoChars.ToLower() + ".png";
                    // The lookup uses the lowercased path.
                    if (!ResourcesHelper.ResourceExists(Assembly.GetEntryAssembly(), imagePath.ToLower()))
                    {
                        return appName + "Images/Countries/16/earth.png";
                    }
                    return appName + imagePath;
            }
        }
    }
}

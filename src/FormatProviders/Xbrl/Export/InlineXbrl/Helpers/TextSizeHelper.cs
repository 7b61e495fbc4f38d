/*
 * Measures how wide a string renders with a WPF FormattedText built from the font's name, italic
 * and bold flags and size. It then rescales that width to the given screen DPI.
 */
using System.Globalization;
using System.Windows;
using System.Windows.Media;

using DevExpress.Office.Drawing;

namespace FormatProviders.Xbrl.Export.InlineXbrl.Helpers
{
    internal static class TextSizeHelper
    {
        public static float CalculateTextWidth(string text, FontInfo fontInfo, bool rightToLeft, float screenDpi)
        {
            var formattedText = new FormattedText(
                textToFormat: text,
                culture: new CultureInfo("en-GB"),
                flowDirection: rightToLeft ? FlowDirection.RightToLeft : FlowDirection.LeftToRight,
                typeface: new Typeface(new FontFamily(fontInfo.Name), fontInfo.Italic ? FontStyles.Italic : FontStyles.Normal, fontInfo.Bold ? FontWeights.Bold : FontWeights.Normal,
                FontStretches.Normal),
                emSize: fontInfo.Size,
                foreground: Brushes.Black);

            // WidthIncludingTrailingWhitespace counts trailing spaces too. The width is multiplied
            // by screenDpi and divided by the default resolution, so passing the default
            // resolution returns the measured width unchanged.
            return (float)(formattedText.WidthIncludingTrailingWhitespace * screenDpi / Constants.ScreenResolutions.Default);
        }
    }
}

/*
 * Parses any color text that WPF's ColorConverter accepts, such as hex or named colors. It returns
 * Some(Color), and any exception from the conversion or the cast becomes None instead of
 * propagating.
 */
using System;
using System.Windows.Media;
using SuccincT.Options;

namespace Common.Helpers
{
    // ReSharper disable once InconsistentNaming
    public static class MediaColorHelper
    {
        public static Option<Color> TryParseArgbColorInHex(string color)
        {
            try
            {
                return ((Color)ColorConverter.ConvertFromString(color)).ToOption();
            }
            catch (Exception)
            {
                return Option<Color>.None();
            }
        }
    }
}

/*
 * Applies the Telerik Office2016 theme to the whole application and then gives that theme's shared
 * palette a fixed set of colors. LoadTheme runs every step in one fixed order. The palette colors
 * are written only after the theme is chosen. The Palette and FixedTablePalette singletons are
 * replaced last.
 */
using System.Windows.Media;
using Common.Helpers;
using Telerik.Windows.Controls;

namespace GalveRia
{
    using Presentation.Common;

    /// <summary>
    ///   Theme Management for the Application
    /// </summary>
    internal sealed class ThemeManager
    {
        #region Public Methods

        /// <summary>
        ///   Loads the Theme
        /// </summary>
        public static void LoadTheme()
        {
            StyleManager.ApplicationTheme = ThemeHelper.GetApplicationTheme("Telerik.Windows.Controls.Office2016Theme");
            EditorPalette.Initialize();
            SetOffice2016PaletteDefaultColors();
            Palette.Current = new Palette();
            FixedTablePalette.Current = new Office2016FixedTablePalette();
        }

        /// <summary>
        /// Each assignment overwrites one color of the single shared Office2016Palette.Palette
        /// instance, so every control using that theme picks it up.
        /// </summary>
        private static void SetOffice2016PaletteDefaultColors()
        {
            var palette = Office2016Palette.Palette;
            palette.AccentColor = ColorFromHex("#FF1789CB");
            palette.AccentFocusedColor = ColorFromHex("#FF81D0FD");
            palette.AccentMouseOverColor = ColorFromHex("#FF36A5E5");
            palette.AccentPressedColor = ColorFromHex("#FF0072B5");
            palette.AlternativeColor = ColorFromHex("#FFF1F1F1");
            palette.BasicColor = ColorFromHex("#FFABABAB");
            palette.ComplementaryColor = ColorFromHex("#FFE1E1E1");
            palette.IconColor = ColorFromHex("#FF444444");
            palette.MainColor = ColorFromHex("#FFFFFFFF");
            palette.MarkerColor = ColorFromHex("#FF444444");
            palette.MarkerInvertedColor = ColorFromHex("#FFF9F9F9");
            palette.MouseOverColor = ColorFromHex("#FFC5C5C5");
            palette.PressedColor = ColorFromHex("#FFAEAEAE");
            palette.PrimaryColor = ColorFromHex("#FFE6E6E6");
            palette.SelectedColor = ColorFromHex("#FFEBEBEB");
            palette.ValidationColor = ColorFromHex("#FFE81123");
        }

        private static Color ColorFromHex(string hex)
        {
            // ColorConverter parses "#AARRGGBB" text. A string it cannot parse throws, so a bad
            // value stops LoadTheme at that point.
            return (Color) ColorConverter.ConvertFromString(hex);
        }

        #endregion
    }
}

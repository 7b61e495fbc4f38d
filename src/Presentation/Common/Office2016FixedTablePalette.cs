/*
 * Fills every brush of the fixed report table palette from the Office2016 theme palette, all in
 * the constructor. Several brushes share one colour: the borders and both splitters use the basic
 * colour, and header and data text use the marker colour.
 */
using System.Windows.Media;
using Telerik.Windows.Controls;

namespace Presentation.Common
{
    /// <summary>
    /// Report table colours taken from the Office2016 Telerik palette, so the grid matches the
    /// application theme.
    /// </summary>
    public sealed class Office2016FixedTablePalette : FixedTablePalette
    {
        public Office2016FixedTablePalette()
        {
            // The colours are read once here. Each brush holds a copy of a Color value, so a later
            // change to the theme palette does not reach an existing instance.
            var palette = Office2016Palette.Palette;

            ControlBorderBrush = new SolidColorBrush(palette.BasicColor);
            DataCellBorderBrush = new SolidColorBrush(palette.BasicColor);
            HeaderBorderBrush = new SolidColorBrush(palette.BasicColor);
            HeaderForegroundBrush = new SolidColorBrush(palette.MarkerColor);
            DataCellForegroundBrush = new SolidColorBrush(palette.MarkerColor);
            DataCellSelectionBrush = new SolidColorBrush(palette.SelectedColor);
            HeaderBackgroundBrush = new SolidColorBrush(palette.AlternativeColor);
            MouseOverHeaderBackgroundBrush = new SolidColorBrush(palette.MouseOverColor);
            SelectedHeaderBackgroundBrush = new SolidColorBrush(palette.SelectedColor);
            TableNameBackgroundBrush = new SolidColorBrush(palette.PrimaryColor);
            TypedDimensionHeaderBackgroundBrush = new SolidColorBrush(palette.ComplementaryColor);
            EmptyCellBackgroundBrush = new SolidColorBrush(palette.MainColor);
            HorizontalSplitterBrush = new SolidColorBrush(palette.BasicColor);
            VerticalSplitterBrush = new SolidColorBrush(palette.BasicColor);
        }
    }
}

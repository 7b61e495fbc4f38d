/*
 * Holds the brushes used to draw a fixed table control, with a settable static Current that every
 * caller reads.
 */
using System.Windows.Media;

namespace Presentation.Common
{
    public class FixedTablePalette
    {
        /// <summary>
        /// Every brush is settable and stays null unless a subclass or a caller assigns it.
        /// </summary>
        public Brush ControlBorderBrush { get; set; }

        public Brush DataCellBorderBrush { get; set; }

        public Brush HeaderForegroundBrush { get; set; }

        public Brush DataCellForegroundBrush { get; set; }

        public Brush DataCellSelectionBrush { get; set; }

        public Brush HeaderBackgroundBrush { get; set; }

        public Brush MouseOverHeaderBackgroundBrush { get; set; }

        public Brush SelectedHeaderBackgroundBrush { get; set; }

        public Brush HeaderBorderBrush { get; set; }

        public Brush TableNameBackgroundBrush { get; set; }

        public Brush TypedDimensionHeaderBackgroundBrush { get; set; }

        public Brush EmptyCellBackgroundBrush { get; set; }

        public Brush HorizontalSplitterBrush { get; set; }

        public Brush VerticalSplitterBrush { get; set; }

        /// <summary>
        /// Current starts as an Office2016FixedTablePalette. Assigning a new palette replaces it
        /// for every later reader.
        /// </summary>
        public static FixedTablePalette Current { get; set; } = new Office2016FixedTablePalette();
    }
}

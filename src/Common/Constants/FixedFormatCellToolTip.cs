/*
 * Style key and show duration for fixed-format cell tooltips. int.MaxValue milliseconds keeps a
 * tip open practically indefinitely.
 */
using System.Windows.Controls;

namespace Common.Constants
{
    public static class FixedFormatCellToolTip
    {
        public const string StyleName = "FixedFormatCellToolTipStyle";
        public const int ShowDuration = int.MaxValue;

    }
}

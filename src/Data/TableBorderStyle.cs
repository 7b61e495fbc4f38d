using System;

namespace Data
{
    /// <summary>
    /// Enumeration that identifies the style of table borders
    /// </summary>
    [Flags]
    public enum TableBorderStyle
    {
        /// <summary>
        /// The flag values do not follow member order; Bottom is 1 and Top is 2.
        /// </summary>
        Left = 4,

        Right = 8,

        Top = 2,

        Bottom = 1,

        None = 16,

        All = 32,

        Inside = 128,

        Outside = 64,

        InsideHorizontal = 256,

        InsideVertical = 512,

        ThickBottom = 1024,

        TopAndThickBottom = 4096,

        TopAndBottom = 2048,

        /// <summary>
        /// 4097 equals TopAndThickBottom (4096) plus Bottom (1), so a test with HasFlag(Bottom) is
        /// also true for this value.
        /// </summary>
        ShowBordersAndShadingDialog = 4097,

        // Other versions' members, which 032's ApplyBorderCommand names.
        vbOutsideVertical = 8192,
        vbOutsideHorizontal = 16384,
        AllBorder = 32768
    }
}

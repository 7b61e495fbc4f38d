// Stands in for FlexCel's cell formats (FlexCel.Core): colours, fonts, borders, fills and the
// format record that ExcelFile.AddFormat turns into an NPOI cell style. Only the attributes the
// program reads or sets are held here; a format read from a cell keeps the style it came from,
// so every other attribute of that style carries over when the format is added back.
using System;
using NPOI.OpenXmlFormats.Spreadsheet;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;

namespace FlexCel.Core
{
    /// <summary>A colour as the program names it on screen.</summary>
    public struct TUIColor
    {
        public static readonly TUIColor Empty = default(TUIColor);

        public byte R { get; private set; }

        public byte G { get; private set; }

        public byte B { get; private set; }

        public static TUIColor FromArgb(int r, int g, int b) => new TUIColor { R = (byte)r, G = (byte)g, B = (byte)b };
    }

    /// <summary>Theme colours; each value is the theme index a workbook stores.</summary>
    public enum TThemeColor
    {
        Background1 = 0
    }

    /// <summary>
    /// A colour as a workbook stores it: automatic, RGB, a theme colour with a tint, or an entry
    /// of the 56-colour palette (1-based).
    /// </summary>
    public struct TExcelColor : IEquatable<TExcelColor>
    {
        private enum Kind { Automatic, Rgb, Theme, Indexed }

        private Kind _kind;
        private int _value;
        private double _tint;

        public static TExcelColor FromArgb(int r, int g, int b) => new TExcelColor { _kind = Kind.Rgb, _value = (r << 16) | (g << 8) | b };

        /// <summary>Alpha is not kept: a workbook draws every colour opaque.</summary>
        public static TExcelColor FromArgb(int a, int r, int g, int b) => FromArgb(r, g, b);

        public static TExcelColor FromTheme(TThemeColor theme, double tint) => new TExcelColor { _kind = Kind.Theme, _value = (int)theme, _tint = tint };

        public static TExcelColor FromIndex(int index) => new TExcelColor { _kind = Kind.Indexed, _value = index };

        public static explicit operator TExcelColor(TUIColor color) => FromArgb(color.R, color.G, color.B);

        public static bool operator ==(TExcelColor a, TExcelColor b) => a.Equals(b);

        public static bool operator !=(TExcelColor a, TExcelColor b) => !a.Equals(b);

        public bool Equals(TExcelColor other) => _kind == other._kind && _value == other._value && _tint.Equals(other._tint);

        public override bool Equals(object obj) => obj is TExcelColor other && Equals(other);

        public override int GetHashCode() => ((int)_kind * 397) ^ _value ^ _tint.GetHashCode();

        public override string ToString() => $"{_kind}:{_value:X}:{_tint}";

        /// <summary>Palette entries 1 to 56 are NPOI's indexed colours 8 to 63; 64 is automatic.</summary>
        internal static TExcelColor FromNpoi(IColor color, IWorkbook workbook)
        {
            switch (color)
            {
                case XSSFColor x when x.IsAuto:
                    return default(TExcelColor);
                case XSSFColor x when x.IsThemed:
                    return FromTheme((TThemeColor)x.Theme, x.Tint);
                case XSSFColor x when x.IsIndexed:
                    return FromPaletteIndex(x.Indexed, workbook);
                case XSSFColor x when x.RGB != null:
                    return FromArgb(x.RGB[0], x.RGB[1], x.RGB[2]);
                case NPOI.HSSF.Util.HSSFColor h:
                    return FromPaletteIndex(h.Indexed, workbook);
                default:
                    return default(TExcelColor);
            }
        }

        internal static TExcelColor FromPaletteIndex(short index, IWorkbook workbook)
        {
            if (index < 8 || index > 63)
            {
                return default(TExcelColor);
            }

            // An .xls file may redefine its palette, so its entry is read as RGB.
            var rgb = (workbook as NPOI.HSSF.UserModel.HSSFWorkbook)?.GetCustomPalette().GetColor(index)?.RGB;
            return rgb != null ? FromArgb(rgb[0], rgb[1], rgb[2]) : FromIndex(index - 7);
        }

        internal XSSFColor ToXssf() => new XSSFColor(ToCTColor());

        internal CT_Color ToCTColor()
        {
            switch (_kind)
            {
                case Kind.Rgb:
                    return new CT_Color { rgb = new[] { (byte)255, (byte)(_value >> 16), (byte)(_value >> 8), (byte)_value }, rgbSpecified = true };
                case Kind.Theme:
                    return new CT_Color { theme = (uint)_value, themeSpecified = true, tint = _tint, tintSpecified = _tint != 0 };
                case Kind.Indexed:
                    return new CT_Color { indexed = (uint)(_value + 7), indexedSpecified = true };
                default:
                    return new CT_Color { auto = true, autoSpecified = true };
            }
        }

        /// <summary>
        /// The nearest palette entry of an .xls workbook. The two main theme colours are taken as
        /// white and black; an .xls file keeps no tint.
        /// </summary>
        internal short ToPaletteIndex(NPOI.HSSF.UserModel.HSSFWorkbook workbook)
        {
            var palette = workbook.GetCustomPalette();
            switch (_kind)
            {
                case Kind.Rgb:
                    return palette.FindSimilarColor((byte)(_value >> 16), (byte)(_value >> 8), (byte)_value).Indexed;
                case Kind.Theme when _value <= 1:
                    var level = (byte)(_value == 0 ? 255 : 0);
                    return palette.FindSimilarColor(level, level, level).Indexed;
                case Kind.Indexed:
                    return (short)(_value + 7);
                default:
                    return IndexedColors.Automatic.Index;
            }
        }
    }

    [Flags]
    public enum TFlxFontStyles
    {
        Bold = 1
    }

    public class TFlxFont
    {
        public TExcelColor Color { get; set; }

        public TFlxFontStyles Style { get; set; }

        internal bool Underline { get; set; }

        /// <summary>Height in twentieths of a point; 0 keeps the height of the style's font.</summary>
        internal int Size20 { get; set; }

        internal TFlxFont Clone() => (TFlxFont)MemberwiseClone();

        internal string Key => $"{Color}|{Style}|{Underline}|{Size20}";
    }

    public enum TFlxBorderStyle
    {
        None = BorderStyle.None,
        Thin = BorderStyle.Thin
    }

    public class TFlxOneBorder
    {
        public TFlxBorderStyle Style { get; set; }

        public TExcelColor Color { get; set; }

        internal string Key => $"{(int)Style}/{Color}";
    }

    public class TFlxBorders
    {
        public TFlxOneBorder Left { get; set; } = new TFlxOneBorder();

        public TFlxOneBorder Right { get; set; } = new TFlxOneBorder();

        public TFlxOneBorder Top { get; set; } = new TFlxOneBorder();

        public TFlxOneBorder Bottom { get; set; } = new TFlxOneBorder();
    }

    public enum TFlxPatternStyle
    {
        None = FillPattern.NoFill,
        Solid = FillPattern.SolidForeground
    }

    public class TFlxFillPattern
    {
        public TFlxPatternStyle Pattern { get; set; }

        public TExcelColor FgColor { get; set; }
    }

    public enum THFlxAlignment
    {
        general = HorizontalAlignment.General,
        left = HorizontalAlignment.Left,
        center = HorizontalAlignment.Center,
        right = HorizontalAlignment.Right
    }

    public enum TVFlxAlignment
    {
        top = VerticalAlignment.Top,
        bottom = VerticalAlignment.Bottom
    }

    public class TFlxFormat : ICloneable
    {
        public TFlxFont Font { get; set; } = new TFlxFont();

        public TFlxBorders Borders { get; set; } = new TFlxBorders();

        public TFlxFillPattern FillPattern { get; set; } = new TFlxFillPattern();

        /// <summary>The number format, e.g. "0.00%".</summary>
        public string Format { get; set; }

        public THFlxAlignment HAlignment { get; set; }

        public TVFlxAlignment VAlignment { get; set; }

        public bool WrapText { get; set; }

        public bool Locked { get; set; }

        /// <summary>The name of the cell style this format derives from, e.g. "Normal".</summary>
        public string ParentStyle { get; set; }

        /// <summary>The style this format was read from, or -1.</summary>
        internal int BaseXF { get; set; } = -1;

        public object Clone()
        {
            var copy = (TFlxFormat)MemberwiseClone();
            copy.Font = Font.Clone();
            copy.FillPattern = new TFlxFillPattern { Pattern = FillPattern.Pattern, FgColor = FillPattern.FgColor };
            copy.Borders = new TFlxBorders { Left = Copy(Borders.Left), Right = Copy(Borders.Right), Top = Copy(Borders.Top), Bottom = Copy(Borders.Bottom) };
            return copy;
        }

        internal string Key =>
            string.Join("|", Font.Key, Borders.Left.Key, Borders.Right.Key, Borders.Top.Key, Borders.Bottom.Key, (int)FillPattern.Pattern,
                FillPattern.FgColor, Format, (int)HAlignment, (int)VAlignment, WrapText, Locked, ParentStyle);

        private static TFlxOneBorder Copy(TFlxOneBorder border) => new TFlxOneBorder { Style = border.Style, Color = border.Color };
    }

    /// <summary>Built-in cell styles that a format can derive from.</summary>
    public enum TBuiltInStyle
    {
        Hyperlink = 8,
        Calculation = 22
    }
}

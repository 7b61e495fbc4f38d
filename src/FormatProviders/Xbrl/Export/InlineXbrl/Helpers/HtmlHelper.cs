/*
 * Converts document model values into HTML and CSS text. Colors become #RRGGBB after blending over
 * white. Border styles map to CSS keywords and back. Numbers become invariant-culture strings with
 * px or % units. Alignments and underline or strikeout types map to CSS keywords, and numbering
 * formats map to list tags and list-style types. It also HTML-encodes text. The static constructor
 * fills the name-to-style dictionary as the inverse of style-to-name, after the field initializers
 * run, so both are ready before any member is used.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Text;
using System.Windows.Media;
using DevExpress.Office.NumberConverters;
using Telerik.Windows.Documents.Model;
using XtraModel = DevExpress.XtraRichEdit.Model;
using NumberingFormat = DevExpress.Office.NumberConverters.NumberingFormat;

namespace FormatProviders.Xbrl.Export.InlineXbrl.Helpers
{
    internal static class HtmlHelper
    {
        public const string OrderedListTag = "ol";
        public const string UnorderedListTag = "ul";
        /// <summary>
        /// 40 pixels equals the usual browser padding for ol and ul lists.
        /// </summary>
        public const int ListDefaultIndentInPx = 40;
        public const int TextDefaultIndentInEm = 1;
        /// <summary>
        /// Several dash styles collapse to dashed, so this mapping is not one-to-one.
        /// </summary>
        private static readonly Dictionary<BorderStyle, string> _borderNameByStyle = new Dictionary<BorderStyle, string>
        {
            { BorderStyle.None, "none" },
            { BorderStyle.Single, "solid" },
            { BorderStyle.Dotted, "dotted" },
            { BorderStyle.Dashed, "dashed" },
            { BorderStyle.DashSmallGap, "dashed" },
            { BorderStyle.DashLargeGap, "dashed" },
            { BorderStyle.DashDotStroked, "dashed" },
            { BorderStyle.ThreeDEmboss, "ridge" },
            { BorderStyle.ThreeDEngrave, "groove" },
        };

        /// <summary>
        /// Filled by FillBorderStyleByNameDictionary; where names repeat, the style enumerated last
        /// for a name wins.
        /// </summary>
        private static readonly Dictionary<string, BorderStyle> _borderStyleByName = new Dictionary<string, BorderStyle>();

        static HtmlHelper()
        {
            FillBorderStyleByNameDictionary();
        }

        public static double ConvertToDouble(object value)
        {
            // Doubles pass through unchanged and strings are parsed with the invariant culture;
            // anything else, null included, becomes 0.
            if (value is double doubleValue)
            {
                return doubleValue;
            }

            if (value is string stringValue)
            {
                if (double.TryParse(stringValue, NumberStyles.Float, CultureInfo.InvariantCulture, out var result))
                {
                    return result;
                }

                // Text that does not parse yields 0, which cannot be told apart from a parsed
                // zero.
                return 0;
            }

            return 0;
        }

        public static System.Windows.Media.Color ToSystemWindowsMediaColor(System.Drawing.Color color)
        {
            // Copies all four channels, alpha included, into a WPF color.
            return new System.Windows.Media.Color
            {
                A = color.A,
                R = color.R,
                G = color.G,
                B = color.B
            };
        }

        /// <summary>
        /// Converts color to string in format #RRGGBB, without alpha channel
        /// </summary>
        public static string ColorToString(System.Windows.Media.Color color)
        {
            // Alpha is dropped, so translucent colors go through Blend first; red 255, green 128
            // and blue 0 give #FF8000.
            return string.Format("#{0:X2}{1:X2}{2:X2}", color.R, color.G, color.B);
        }

        /// <summary>
        /// Blends the foreground color over the background color, using alpha channel of the foreground color
        /// to adjust transparency, and returns The resulting color with the alpha value set to 255
        /// </summary>
        public static System.Windows.Media.Color Blend(System.Windows.Media.Color background, System.Windows.Media.Color foreground)
        {
            // Opacity runs from 0 to 1 with the foreground alpha, and each channel is a weighted
            // mix of the two colors.
            var opacity = foreground.A / 255d;
            var opacityInverse = 1 - opacity;

            // The result is fully opaque, and the byte casts truncate any fractions.
            return System.Windows.Media.Color.FromArgb(255,
                (byte)((opacityInverse * background.R) + (opacity * foreground.R)),
                (byte)((opacityInverse * background.G) + (opacity * foreground.G)),
                (byte)((opacityInverse * background.B) + (opacity * foreground.B)));
        }

        public static string ColorToStringBlended(this System.Drawing.Color color)
        {
            // Builds a WPF color with alpha kept, so the WPF overload does the blending.
            return ColorToStringBlended(System.Windows.Media.Color.FromArgb(color.A, color.R, color.G, color.B));
        }

        public static string ColorToStringBlended(this System.Windows.Media.Color color)
        {
            // Blending over white happens before alpha is dropped; e.g. any color with alpha 0
            // gives #FFFFFF, and alpha 255 keeps its own channels.
            return ColorToString(Blend(System.Windows.Media.Colors.White, color));
        }

        public static string HtmlEncode(string str)
        {
            // Capacity starts at the input length, and entities can only grow the output.
            StringBuilder sb = new StringBuilder(str.Length);
            HtmlEncode(str, sb);
            return sb.ToString();
        }

        public static void HtmlEncode(string str, StringBuilder sb)
        {
            // Only less-than, greater-than, ampersand and double quote are replaced; single quotes
            // and every other character are copied as they are.
            for (int i = 0, n = str.Length; i < n; i++)
            {
                switch (str[i])
                {
                    case '<':
                        sb.Append("&lt;");
                        break;

                    case '>':
                        sb.Append("&gt;");
                        break;

                    case '&':
                        sb.Append("&amp;");
                        break;

                    case '"':
                        sb.Append("&quot;");
                        break;

                    default:
                        sb.Append(str[i]);
                        break;
                }
            }
        }

        public static string BorderStyleToString(BorderStyle style)
        {
            if (_borderNameByStyle.ContainsKey(style))
            {
                return _borderNameByStyle[style];
            }

            // Any style not in the map yields an empty string, which leaves the style keyword
            // empty in BorderToCssString.
            return string.Empty;
        }

        public static BorderStyle StringToBorderStyle(string style)
        {
            // Lowering the input first makes the match ignore case, using the current culture.
            style = style.ToLower();
            if (_borderStyleByName.ContainsKey(style))
            {
                return _borderStyleByName[style];
            }

            // Unknown names fall back to Single, so e.g. wavy converts to a solid border.
            return BorderStyle.Single;
        }

        public static string BorderToCssString(Border border)
        {
            // Emits width, style and color in CSS shorthand order; e.g. thickness 1, Single and
            // black give 1px solid #000000.
            return $"{border.Thickness.ToString(CultureInfo.InvariantCulture)}px {BorderStyleToString(border.Style)} {ColorToString(border.Color)}";
        }

        public static string ToPixels(this float value)
        {
            // The invariant culture keeps a dot separator in every locale, so 1.5 gives 1.5px
            // rather than 1,5px.
            return $"{value.ToString(CultureInfo.InvariantCulture)}px";
        }

        public static string ToPercents(int value)
        {
            return $"{value.ToString(CultureInfo.InvariantCulture)}%";
        }

        public static string ToInvariant(this float value)
        {
            return value.ToString(CultureInfo.InvariantCulture);
        }

        public static string ToInvariant(this int value)
        {
            return value.ToString(CultureInfo.InvariantCulture);
        }

        public static string ToAlignItemsValue(XtraModel.VerticalAlignment verticalAlignment)
        {
            // Top and Bottom map to flex-start and flex-end; every other alignment maps to center.
            return verticalAlignment switch
            {
                XtraModel.VerticalAlignment.Top => "flex-start",
                XtraModel.VerticalAlignment.Bottom => "flex-end",
                _ => "center"
            };
        }

        public static string ToTextDecorationLineStyle(this XtraModel.UnderlineType underlineType)
        {
            // Underline kinds not listed fall back to solid.
            return underlineType switch
            {
                XtraModel.UnderlineType.None => "none",
                XtraModel.UnderlineType.Single => "solid",
                XtraModel.UnderlineType.Double => "double",
                XtraModel.UnderlineType.Dashed => "dashed",
                XtraModel.UnderlineType.Dotted => "dotted",
                XtraModel.UnderlineType.Wave => "wavy",
                _ => "solid"
            };
        }

        public static string ToTextDecorationLineStyle(this XtraModel.StrikeoutType strikeoutType)
        {
            // Strikeout kinds not listed fall back to solid.
            return strikeoutType switch
            {
                XtraModel.StrikeoutType.None => "none",
                XtraModel.StrikeoutType.Single => "solid",
                XtraModel.StrikeoutType.Double => "double",
                _ => "solid"
            };
        }

        public static string GetHtmlVerticalAlignment(XtraModel.VerticalAlignment verticalAlignment)
        {
            // Mirrors ToAlignItemsValue with vertical-align keywords; anything but Top or Bottom
            // becomes middle.
            return verticalAlignment switch
            {
                XtraModel.VerticalAlignment.Top => "top",
                XtraModel.VerticalAlignment.Bottom => "bottom",
                _ => "middle",
            };
        }

        public static string ListFormatToTag(this NumberingFormat numberingFormat)
        {
            // Bullet lists become ul, and every other format, None included, becomes ol.
            return numberingFormat == NumberingFormat.Bullet ?
                UnorderedListTag :
                OrderedListTag;
        }

        public static string ListFormatToType(this NumberingFormat numberingFormat)
        {
            // Any format outside the eight listed throws FormatException instead of falling back.
            return numberingFormat switch
            {
                NumberingFormat.None => "none",
                NumberingFormat.Bullet => "disc",
                NumberingFormat.Decimal => "decimal",
                NumberingFormat.DecimalZero => "decimal-leading-zero",
                NumberingFormat.LowerLetter => "lower-latin",
                NumberingFormat.UpperLetter => "upper-latin",
                NumberingFormat.LowerRoman => "lower-roman",
                NumberingFormat.UpperRoman => "upper-roman",
                _ => throw new FormatException(
                    $"Unsupported '{numberingFormat}' numbering format"),
            };
        }

        private static void FillBorderStyleByNameDictionary()
        {
            foreach (var borderNameByStyle in _borderNameByStyle)
            {
                // Indexer assignment rather than Add lets repeated names such as dashed overwrite
                // the entry instead of throwing.
                _borderStyleByName[borderNameByStyle.Value] = borderNameByStyle.Key;
            }
        }
    }
}

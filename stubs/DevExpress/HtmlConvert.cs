// Stands in for DevExpress.XtraPrinting.Export.Web.HtmlConvert: colours and font sizes written as CSS
// values.
using System.Drawing;
using System.Globalization;

namespace DevExpress.XtraPrinting.Export.Web
{
    public static class HtmlConvert
    {
        /// <summary>A colour as #rrggbb; a fully transparent one as "transparent".</summary>
        public static string ToHtml(Color color) =>
            color.A == 0 && !color.IsEmpty ? "transparent" : $"#{color.R:x2}{color.G:x2}{color.B:x2}";

        /// <summary>A font size with its CSS unit, for example "10.5pt".</summary>
        public static string FontSizeToString(float size, GraphicsUnit unit) =>
            size.ToString(CultureInfo.InvariantCulture) + (unit == GraphicsUnit.Pixel ? "px" : "pt");
    }
}

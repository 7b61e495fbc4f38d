/*
 * Gives a border's export width: styles None, Nil and Disabled count as no border at all, giving
 * width 0, and double borders are widened.
 */
using DevExpress.XtraRichEdit.Model;

namespace FormatProviders.Xbrl.Export.InlineXbrl.Extensions
{
    internal static class BorderInfoExtensions
    {
        public static int GetBorderWidth(this IBorderInfo border)
        {
            if (IsMissing(border))
            {
                return 0;
            }

            // Double lines count as 4.5 times the base width, truncated to int; e.g. width 2 gives
            // 9.
            return border.Style == DevExpress.XtraRichEdit.Model.BorderLineStyle.Double ?
                (int)(border.Width * 4.5) : border.Width;
        }

        public static bool IsMissing(this IBorderInfo border)
        {
            return border.Style == DevExpress.XtraRichEdit.Model.BorderLineStyle.None ||
                   border.Style == DevExpress.XtraRichEdit.Model.BorderLineStyle.Nil ||
                   border.Style == DevExpress.XtraRichEdit.Model.BorderLineStyle.Disabled;
        }
    }
}

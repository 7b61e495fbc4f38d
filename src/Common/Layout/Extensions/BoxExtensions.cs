/*
 * Returns true for the three listed text and space box types. Every other box type returns false,
 * and so does a null box.
 */
using DevExpress.XtraRichEdit.Layout;

namespace Common.Layout.Extensions
{
    // ReSharper disable once InconsistentNaming
    public static class BoxExtensions
    {
        public static bool IsSpanBox(this Box box)
        {
            return box is TextBox || box is SingleSpaceBox || box is SpaceBoxa;
        }
    }
}

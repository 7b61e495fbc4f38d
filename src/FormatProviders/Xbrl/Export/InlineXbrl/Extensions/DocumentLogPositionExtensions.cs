/*
 * Unwraps a document log position to its int value through the IConvertToInt interface it
 * implements.
 */
using DevExpress.Utils;
using DevExpress.XtraRichEdit.Model;

namespace FormatProviders.Xbrl.Export.InlineXbrl.Extensions
{
    internal static class DocumentLogPositionExtensions
    {
        public static int ToInt(this DocumentLogPosition documentLogPosition)
        {
            return ((IConvertToInt<DocumentLogPosition>)documentLogPosition).ToInt();
        }
    }
}

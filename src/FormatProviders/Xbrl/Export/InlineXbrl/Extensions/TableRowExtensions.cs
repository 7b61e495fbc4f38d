/*
 * Treats a table row as hidden when each run from its first through its last run index is hidden;
 * a single visible run makes it visible.
 */
using XtraModel = DevExpress.XtraRichEdit.Model;

namespace FormatProviders.Xbrl.Export.InlineXbrl.Extensions
{
    internal static class TableRowExtensions
    {
        public static bool IsHidden(this XtraModel.TableRow row)
        {
            for (var i = row.FirstRunIndex; i <= row.LastRunIndex; i++)
            {
                if (!row.PieceTable.Runs[i].Hidden)
                {
                    return false;
                }
            }

            return true;
        }
    }
}

/*
 * Returns a row's boxes in logical order without line-break boxes, copied into a new list, so the
 * result does not change with later edits.
 */
using System.Collections.Generic;
using System.Linq;
using DevExpress.XtraRichEdit.Layout;

namespace Common.Layout.Extensions
{
    public static class RowExtensions
    {
        public static IReadOnlyCollection<Box> GetContentBoxes(this Row row)
        {
            return row.BoxesLogicalOrder.Where(b => !b.IsLineBreak).ToList();
        }
    }
}

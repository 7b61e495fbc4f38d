/*
 * Chooses a table's export alignment: the first row's own alignment when that row sets one,
 * otherwise the table alignment. The table needs at least one row.
 */
using XtraModel = DevExpress.XtraRichEdit.Model;

namespace FormatProviders.Xbrl.Export.InlineXbrl.Extensions
{
    internal static class TableExtensions
    {
        /// <summary>
        /// Gets aligment used to export.
        /// </summary>
        public static XtraModel.TableRowAlignment GetAlignment(this XtraModel.Table table)
        {
            return table.Rows[0].Properties.UseTableRowAlignment
                ? table.Rows[0].TableRowAlignment
                : table.TableAlignment;
        }
    }
}

/*
 * Returns a style string for one layout cell row from the row height, parent rectangle and table
 * context, and hands back that cell row's bounds through the out parameter.
 */
using System.Drawing;
using DevExpress.XtraRichEdit.Layout;
using FormatProviders.Xbrl.Export.InlineXbrl.Models;

namespace FormatProviders.Xbrl.Export.InlineXbrl.Styles
{
	internal interface ITableCellStyleDefinitionService
	{
		string GetTableCellStyle(
			TableCellRow cellRow,
			int rowHeight,
			Rectangle parentRect,
			TableContext tableContext,
			out Rectangle cellRowBounds);
	}
}

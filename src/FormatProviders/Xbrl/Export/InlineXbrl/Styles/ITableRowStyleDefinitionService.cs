/*
 * Contract that returns a style string for a model TableRow.
 */
using DevExpress.XtraRichEdit.Model;

namespace FormatProviders.Xbrl.Export.InlineXbrl.Styles
{
	internal interface ITableRowStyleDefinitionService
	{
		string GetTableRowStyle(TableRow row);
	}
}

/*
 * Returns a table style string, given the table and the section's content width.
 */
using DevExpress.XtraRichEdit.Model;

namespace FormatProviders.Xbrl.Export.InlineXbrl.Styles
{
	internal interface ITableStyleDefinitionService
	{
		string GetTableStyle(
			Table table,
			int sectionContentWidth);
	}
}

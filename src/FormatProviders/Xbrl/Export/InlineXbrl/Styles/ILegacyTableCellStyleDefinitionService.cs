/*
 * Returns a style string for a model TableCell, using TableInfo from the DevExpress internal
 * namespace.
 */
using DevExpress.XtraRichEdit.Internal;
using DevExpress.XtraRichEdit.Model;

namespace FormatProviders.Xbrl.Export.InlineXbrl.Styles
{
	internal interface ILegacyTableCellStyleDefinitionService
	{
		string GetTableCellStyle(
			TableCell cell,
			TableInfo tableInfo);
	}
}

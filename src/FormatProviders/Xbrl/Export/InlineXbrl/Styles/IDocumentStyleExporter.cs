/*
 * Returns the document's style text built from the exporting context.
 */
namespace FormatProviders.Xbrl.Export.InlineXbrl.Styles
{
	internal interface IDocumentStyleExporter
	{
		string ExportDocumentStyles(InlineXbrlExportingContext context);
	}
}

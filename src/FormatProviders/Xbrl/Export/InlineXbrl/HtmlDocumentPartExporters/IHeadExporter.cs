/*
 * Contract for writing the document head from the context interface and a title string.
 */
namespace FormatProviders.Xbrl.Export.InlineXbrl.HtmlDocumentPartExporters
{
	internal interface IHeadExporter
	{
		void ExportHead(IInlineXbrlExportingContext context, string title);
	}
}

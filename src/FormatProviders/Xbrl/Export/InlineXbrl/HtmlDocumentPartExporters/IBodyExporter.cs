/*
 * Contract for writing the document body from the exporting context and the export settings.
 */
using FormatProviders.Xbrl.Contracts;

namespace FormatProviders.Xbrl.Export.InlineXbrl.HtmlDocumentPartExporters
{
	internal interface IBodyExporter
	{
		void ExportBody(InlineXbrlExportingContext context, InlineXbrlExportSettings exportSettings);
	}
}

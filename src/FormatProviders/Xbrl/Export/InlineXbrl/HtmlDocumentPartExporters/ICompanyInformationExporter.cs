/*
 * Contract for writing company information into the exporting context; shouldAddLink selects
 * whether a link is added.
 */
namespace FormatProviders.Xbrl.Export.InlineXbrl.HtmlDocumentPartExporters
{
	internal interface ICompanyInformationExporter
	{
		void ExportCompanyInformation(
			InlineXbrlExportingContext context,
			bool shouldAddLink);
	}
}

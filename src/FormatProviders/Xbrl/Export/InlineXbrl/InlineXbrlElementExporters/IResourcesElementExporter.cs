/*
 * Contract for writing the inline XBRL resources element from the exporting context.
 */
namespace FormatProviders.Xbrl.Export.InlineXbrl.InlineXbrlElementExporters
{
	internal interface IResourcesElementExporter
	{
		void ExportInlineXbrlResourcesElement(IInlineXbrlExportingContext context);
	}
}

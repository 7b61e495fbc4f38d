/*
 * Contract for writing the inline XBRL hidden elements from the exporting context.
 */
namespace FormatProviders.Xbrl.Export.InlineXbrl.InlineXbrlElementExporters
{
	internal interface IHiddenElementExporter
	{
		void ExportInlineXbrlHiddenElements(IInlineXbrlExportingContext context);
	}
}

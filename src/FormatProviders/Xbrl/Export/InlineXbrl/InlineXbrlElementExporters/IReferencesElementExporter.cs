/*
 * Writes the inline XBRL references element, given the context and an extension package file name
 * base.
 */
namespace FormatProviders.Xbrl.Export.InlineXbrl.InlineXbrlElementExporters
{
	internal interface IReferencesElementExporter
	{
		void ExportInlineXbrlReferencesElement(IInlineXbrlExportingContext context, string extensionPackageFileNameBase);
	}
}

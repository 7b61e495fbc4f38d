/*
 * Legacy variant that produces the style text from a LegacyCssClassesRepository instead of the
 * context.
 */
namespace FormatProviders.Xbrl.Export.InlineXbrl.Styles
{
	internal interface ILegacyDocumentStyleExporter
	{
		string ExportDocumentStyles(LegacyCssClassesRepository cssClassesRepository);
	}
}

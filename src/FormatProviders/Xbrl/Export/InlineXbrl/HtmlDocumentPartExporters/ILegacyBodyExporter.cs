/*
 * Body export contract for the legacy path; it has the same shape as IBodyExporter but takes a
 * LegacyInlineXbrlExportingContext.
 */
using FormatProviders.Xbrl.Contracts;

namespace FormatProviders.Xbrl.Export.InlineXbrl.HtmlDocumentPartExporters
{
	internal interface ILegacyBodyExporter
	{
		void ExportBody(LegacyInlineXbrlExportingContext context, InlineXbrlExportSettings exportSettings);
	}
}

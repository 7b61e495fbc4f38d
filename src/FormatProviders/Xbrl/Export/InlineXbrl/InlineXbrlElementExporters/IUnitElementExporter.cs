/*
 * Writes one XbrlUnit through the given writer, with the IRatDocument also supplied to the call.
 */
using Data;
using FormatProviders.Xbrl.Export.InlineXbrl.Infrastructure;

namespace FormatProviders.Xbrl.Export.InlineXbrl.InlineXbrlElementExporters
{
	internal interface IUnitElementExporter
	{
		void ExportInlineXbrlUnit(IHtmlWriter writer, IRatDocument document, XbrlUnit unit);
	}
}

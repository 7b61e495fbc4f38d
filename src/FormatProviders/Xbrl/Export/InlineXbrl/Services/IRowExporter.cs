/*
 * Writes one table row from its RowWrapper and TableContext; GetContext and Initialize read and
 * set the exporter's RowExporterContext.
 */
using FormatProviders.Xbrl.Export.InlineXbrl.Models;

namespace FormatProviders.Xbrl.Export.InlineXbrl.Services
{
	internal interface IRowExporter
	{
		void ExportRow(
			RowWrapper rowWrapper,
			TableContext tableContext,
			bool isPageBody);

		RowExporterContext GetContext();

		void Initialize(RowExporterContext context);
	}
}

/*
 * Declares how a TableConfiguration's settings are applied to one table of a document.
 */
using DevExpress.XtraRichEdit.API.Native;

namespace Services.Presentation.Contracts.DocumentTables
{
    public interface ITableConfigurationService
    {
        void ApplyConfiguration(Document document, Table table,
            TableConfiguration tableConfiguration);
    }
}

/*
 * Builds review report tables in a DevExpress Document. The insert methods take no document
 * argument, so they depend on the one given to InitializeDocument, which must come first. The row
 * helpers then fill header, message and value rows into the returned tables.
 */
using DevExpress.XtraRichEdit.API.Native;

namespace Services.Contracts
{
    public interface IReviewReportTableService
    {
        void InitializeDocument(Document document);

        Table InsertDefaultTable(int positionToInsert, int columnCount);

        Table InsertReportDetailsTable(int positionToInsert, int columnCount);

        /// <summary>
        /// params arrays let callers pass widths or cell values inline, for example
        /// SetColumnWidths(cells, 100, 200).
        /// </summary>
        void SetColumnWidths(TableCellCollection cells, params int[] widths);

        TableRow FillHeaderRow(Table table, params string[] values);

        void InsertMessageRow(Table table, string message);

        TableRow AddTableRowWithValues(Table table, params string[] values);

        void AddDefaultStyleTableRowWithValues(Table table, params string[] values);
    }
}

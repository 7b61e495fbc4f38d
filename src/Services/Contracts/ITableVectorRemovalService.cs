/*
 * Removes a whole Telerik table, or some of its rows or columns, through a given IDocumentEditor.
 */
using System.Collections.Generic;
using Telerik.Windows.Documents.Model;

namespace Services.Contracts
{
    public interface ITableVectorRemovalService
    {
        void RemoveTable(IDocumentEditor editor, Table table);

        /// <summary>
        /// Rows can be named by index here or by TableRow instance in the next overload; columns
        /// are removed only by a read-only index collection.
        /// </summary>
        void RemoveRows(
            IDocumentEditor editor,
            Table table,
            IEnumerable<int> rowIndices);

        void RemoveRows(
            IDocumentEditor editor,
            Table table,
            IReadOnlyCollection<TableRow> rows);

        void RemoveColumns(
            IDocumentEditor editor,
            Table table,
            IReadOnlyCollection<int> columnIndices);
    }
}

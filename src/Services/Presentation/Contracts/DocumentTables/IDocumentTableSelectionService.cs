using System.Collections.Generic;
using Telerik.Windows.Documents.Model;
using Telerik.Windows.Documents.Selection;

namespace Services.Presentation.Contracts.DocumentTables
{
    /// <summary>
    /// Resolves which table cells and rows a selection covers.
    /// </summary>
    public interface IDocumentTableSelectionService
    {
        /// <summary>
        /// Gets the selected table cells in the <paramref name="selection"/>.
        /// </summary>
        /// <returns>An IEnumerable of the selected table cells.</returns>
        IEnumerable<TableCell> GetSelectedTableCells(DocumentSelection selection);

        /// <summary>
        /// Gets the selected <see cref="TableCell"/> instances in specified SelectionRange.
        /// </summary>
        IEnumerable<TableCell> GetSelectedTableCells(SelectionRange range);

        IEnumerable<TableRow> GetSelectedTableRows(DocumentSelection selection);
    }
}

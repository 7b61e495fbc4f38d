using System.Collections.Generic;
using Telerik.Windows.Documents.Model;

namespace Services.Presentation.Contracts.DocumentTables
{
    /// <summary>
    /// Adds, removes and adjusts tab stops inside table cells. Each call reports success, or that
    /// no cells from fixed columns were found.
    /// </summary>
    public interface IDecimalTabStopService
    {
        /// <summary>
        /// If there's at least one cell from the collection that's not in its
        /// fixed state (the dot is "free to move"), applies decimal alignment to all provided cells
        /// and cell paragraphs (first call).
        /// 
        /// It is not invoked when none of them is in the fixed state.
        /// </summary>
        TableCellStopUpdateResult Align(IEnumerable<TableCell> cells, RadDocument document,
            double decimalTabStopCentimeters);

        /// <summary>
        /// Removes decimal tap stops from the provided cells' paragraphs no matter their fixed state,
        /// unless a value column in table uses spaces in place of a tab (in legacy text files).
        /// </summary>
        TableCellStopUpdateResult Remove(IEnumerable<TableCell> cells, RadDocument document);

        /// <summary>
        /// Removes leading tabs from cell paragraphs and applies right tab stop alignment for given cells, if right alignment is true.
        /// </summary>
        TableCellStopUpdateResult RemoveLeadingTabs(IEnumerable<TableCell> cells, RadDocument document, bool shouldRightAlignCell);
    }
}

/*
 * Contract for adding, removing and clearing leading tabs for decimal tab stops in Telerik table
 * cells.
 */
using Telerik.Windows.Documents.Model;

namespace Services.Presentation.DocumentTables
{
    internal interface ITableCellDecimalTabStopService
    {
        void Align(TableCell cell, double decimalTabStopValue);

        void Remove(TableCell cell);

        void RemoveLeadingTabs(TableCell cell, bool shouldRightAlignCell);
    }
}

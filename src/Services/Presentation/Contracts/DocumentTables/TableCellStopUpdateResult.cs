/*
 * Outcome of a cell tab stop update: success, or no fixed-column cells found.
 */
namespace Services.Presentation.Contracts.DocumentTables
{
    public enum TableCellStopUpdateResult
    {
        Success,
        NoCellsFromFixedColumnsFound
    }
}

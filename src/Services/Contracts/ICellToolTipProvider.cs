/*
 * Contract that gives a table cell's tooltip, its calculation expression when there is one, and
 * formatted cell codes.
 */
using Data.Interfaces;

using SuccincT.Options;

namespace Services.Contracts
{
    public interface ICellToolTipProvider
    {
        string GetCellToolTip(ITableDataCellItem cell);
        Option<string> TryGetCalculationExpression(ITableDataCellItem cell);
        string GetFormattedCellCode(string cellCode, bool isExcelComment);
    }
}

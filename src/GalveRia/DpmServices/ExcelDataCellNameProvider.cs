/*
 * Turns zero-based data indices into spreadsheet cell names, moving rows past a start cell and
 * columns by a fixed offset.
 */
using Common.Helpers;
using GalveRia.DpmServices.Models;

namespace GalveRia.DpmServices
{
    internal sealed class ExcelDataCellNameProvider : IDataCellNameProvider
    {
        private readonly CellPosition _startCell;
        private readonly int _xOffset;

        public ExcelDataCellNameProvider(CellPosition startCell, int xOffset)
        {
            _startCell = startCell;
            _xOffset = xOffset;
        }

        public string GetName(int yIndex, int xIndex)
        {
            // Example: with start row 4, yIndex 0 maps to row 5.
            return ExcelHelper.GetCellName(yIndex + _startCell.Row + 1, xIndex + _xOffset);
        }
    }
}

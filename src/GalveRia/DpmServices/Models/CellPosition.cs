/*
 * Immutable cell coordinate; the constructor takes the column before the row.
 */
namespace GalveRia.DpmServices.Models
{
    public sealed class CellPosition
    {
        public CellPosition(int column, int row)
        {
            Row = row;
            Column = column;
        }

        public int Row { get; }

        public int Column { get; }
    }
}

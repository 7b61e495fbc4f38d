/*
 * Pairs a document table cell with its row and column position.
 */
using Telerik.Windows.Documents.Model;

namespace GalveRia
{
    public class TableCellNeighbourInfo
    {
        public TableCell Cell { get; set; }

        public int Row { get; set; }

        public int Column { get; set; }
    }
}

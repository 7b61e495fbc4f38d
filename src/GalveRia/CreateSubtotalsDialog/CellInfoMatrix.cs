/*
 * Pairs a row and column index with a list of anchor IDs; the list starts empty, so callers can
 * add to it without a null check.
 */
using System.Collections.Generic;

namespace GalveRia.CreateSubtotalsDialog
{
    public class CellInfoMatrix
    {
        public int RowIndex { get; set; }

        public int ColumnIndex { get; set; }

        public List<string> AnchorIDs { get; set; }

        public CellInfoMatrix()
        {
            AnchorIDs = new List<string>();
        }
    }
}

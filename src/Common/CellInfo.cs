/*
 * Holds one grid cell as row index, column index and string value, with two comparers that look
 * only at the value. SortCellInfo orders cells by string.Compare of their values, and
 * CelInfoValueComparor treats cells with equal values as equal, whatever their position.
 */
using System.Collections.Generic;

namespace Common
{
    public class CellInfo
    {
        public int RowIndex { get; set; }

        public int ColumnIndex { get; set; }

        public string CellValue { get; set; }

        public CellInfo(int rindex, int cindex, string value)
        {
            this.RowIndex = rindex;
            this.ColumnIndex = cindex;
            this.CellValue = value;
        }
    }

    public class SortCellInfo : IComparer<CellInfo>
    {
        public int Compare(CellInfo x, CellInfo y)
        {
            return string.Compare(x.CellValue, y.CellValue);
        }
    }

    public class CelInfoValueComparor : IEqualityComparer<CellInfo>
    {
        public bool Equals(CellInfo x, CellInfo y)
        {
            return x.CellValue == y.CellValue;
        }

        public int GetHashCode(CellInfo obj)
        {
            // A null value hashes to 0, which matches Equals, where two null values compare equal.
            return obj.CellValue?.GetHashCode() ?? 0;
        }
    }
}

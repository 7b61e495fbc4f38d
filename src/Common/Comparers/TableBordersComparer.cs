/*
 * Compares six borders of a table (left, right, top, bottom, inside horizontal and inside
 * vertical), hands each pair to TableBorderComparer, and stops at the first mismatch. Null
 * containers are equal only to each other.
 */
using System.Collections.Generic;
using DevExpress.XtraRichEdit.API.Native;


namespace Common.Comparers
{
    public sealed class TableBordersComparer : IEqualityComparer<TableBorders>
    {
        public static TableBordersComparer Instance = new TableBordersComparer();

        private TableBordersComparer()
        {
        }

        public bool Equals(TableBorders x, TableBorders y)
        {
            // Border pairs may hold nulls, because TableBorderComparer returns true for two nulls
            // and false when only one side is null.
            return ReferenceEquals(x, y) || (x != null && y != null
                                             && TableBorderComparer.Instance.Equals(x.Left, y.Left)
                                             && TableBorderComparer.Instance.Equals(x.Right, y.Right)
                                             && TableBorderComparer.Instance.Equals(x.Top, y.Top)
                                             && TableBorderComparer.Instance.Equals(x.Bottom, y.Bottom)
                                             && TableBorderComparer.Instance.Equals(x.InsideHorizontalBorder, y.InsideHorizontalBorder)
                                             && TableBorderComparer.Instance.Equals(x.InsideVerticalBorder, y.InsideVerticalBorder));
        }

        public int GetHashCode(TableBorders obj)
        {
            // Missing borders contribute 0, and the rest are folded as h * 23 ^ next: with border
            // hashes 1 and 2 for left and right, the first step gives 23 ^ 2 = 21.
            return (((((obj.Left != null ? TableBorderComparer.Instance.GetHashCode(obj.Left) : 0) * 23
                       ^ (obj.Right != null ? TableBorderComparer.Instance.GetHashCode(obj.Right) : 0)) * 23
                      ^ (obj.Top != null ? TableBorderComparer.Instance.GetHashCode(obj.Top) : 0)) * 23
                     ^ (obj.Bottom != null ? TableBorderComparer.Instance.GetHashCode(obj.Bottom) : 0)) * 23
                    ^ (obj.InsideHorizontalBorder != null ? TableBorderComparer.Instance.GetHashCode(obj.InsideHorizontalBorder) : 0)) * 23
                   ^ (obj.InsideVerticalBorder != null ? TableBorderComparer.Instance.GetHashCode(obj.InsideVerticalBorder) : 0);
        }
    }
}

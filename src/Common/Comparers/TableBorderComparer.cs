/*
 * Compares table borders by line colour, style and thickness, and counts the same reference,
 * including two nulls, as equal. The hash folds the three values by multiplying the running value
 * by 23 and XORing the next.
 */
using System.Collections.Generic;
using DevExpress.XtraRichEdit.API.Native;


namespace Common.Comparers
{
    public sealed class TableBorderComparer : IEqualityComparer<TableBorder>
    {
        public static TableBorderComparer Instance = new TableBorderComparer();

        private TableBorderComparer()
        {
        }

        public bool Equals(TableBorder x, TableBorder y)
        {
            if (!ReferenceEquals(x, y))
            {
                return (x != null) && (y != null) && (x.LineColor == y.LineColor)
                       && (x.LineStyle == y.LineStyle) && x.LineThickness.Equals(y.LineThickness);
            }

            return true;
        }

        public int GetHashCode(TableBorder obj)
        {
            return ((obj.LineColor.GetHashCode() * 23) ^ (int) obj.LineStyle) * 23 ^ obj.LineThickness.GetHashCode();
        }
    }
}

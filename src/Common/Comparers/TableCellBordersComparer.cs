/*
 * Compares the four borders of a table cell side by side, delegating each side to
 * TableCellBorderComparer. That comparer matches a single border on line color, thickness and
 * style. Both comparers combine their parts with the same multiply-by-23-then-XOR step, and each
 * exposes one shared Instance behind a private constructor.
 */
using System.Collections.Generic;
using DevExpress.XtraRichEdit.API.Native;

namespace Common.Comparers
{
    public sealed class TableCellBordersComparer : IEqualityComparer<TableCellBorders>
    {
        private TableCellBordersComparer() { }

        /// <summary>
        /// Each side is compared on its own, so borders match only when left, right, top and bottom
        /// all match.
        /// </summary>
        public bool Equals(TableCellBorders x, TableCellBorders y) =>
            ReferenceEquals(x, y) ||
            x is not null && y is not null &&
            TableCellBorderComparer.Instance.Equals(x.Left, y.Left) &&
            TableCellBorderComparer.Instance.Equals(x.Right, y.Right) &&
            TableCellBorderComparer.Instance.Equals(x.Top, y.Top) &&
            TableCellBorderComparer.Instance.Equals(x.Bottom, y.Bottom);

        /// <summary>
        /// A missing side adds 0 to the hash. This agrees with Equals, where two null sides count
        /// as equal through the ReferenceEquals check in TableCellBorderComparer.
        /// </summary>
        public int GetHashCode(TableCellBorders obj) =>
            ((((obj.Left is not null
                ? TableCellBorderComparer.Instance.GetHashCode(obj.Left)
                : 0) * 23 ^
            (obj.Right is not null
                ? TableCellBorderComparer.Instance.GetHashCode(obj.Right)
                : 0)) * 23) ^
            (obj.Top is not null
                ? TableCellBorderComparer.Instance.GetHashCode(obj.Top)
                : 0)) * 23 ^
            (obj.Bottom is not null
                ? TableCellBorderComparer.Instance.GetHashCode(obj.Bottom)
                : 0);

        public static TableCellBordersComparer Instance = new TableCellBordersComparer();
    }

    public sealed class TableCellBorderComparer
        : IEqualityComparer<TableCellBorder>
    {
        private TableCellBorderComparer() { }

        public bool Equals(TableCellBorder x, TableCellBorder y)
        {
            if (ReferenceEquals(x, y))
                return true;

            // Thickness is compared with its own Equals rather than ComparisonHelper, so any
            // difference in its value separates two borders.
            return x is not null && y is not null &&
            x.LineColor == y.LineColor &&
            x.LineThickness.Equals(y.LineThickness) &&
            x.LineStyle == y.LineStyle;
        }

        /// <summary>
        /// LineStyle enters the hash as its integer value. obj must not be null.
        /// </summary>
        public int GetHashCode(TableCellBorder obj) =>
            ((obj.LineColor.GetHashCode() * 23) ^
            obj.LineThickness.GetHashCode()) * 23 ^
            (int)obj.LineStyle;

        public static TableCellBorderComparer Instance = new TableCellBorderComparer();
    }
}

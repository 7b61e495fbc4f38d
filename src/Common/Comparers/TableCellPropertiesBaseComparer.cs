/*
 * Compares table cell formatting: background color, vertical alignment, wrapping, the four
 * paddings and the cell borders. Paddings are tested with ComparisonHelper.AreEquivalent, and
 * borders are tested through TableCellBordersComparer. GetHashCode folds the same nine values, so
 * equal cells hash alike.
 */
using System.Collections.Generic;
using DevExpress.XtraRichEdit.API.Native;

namespace Common.Comparers
{
    public sealed class TableCellPropertiesBaseComparer
        : IEqualityComparer<TableCellPropertiesBase>
    {
        private TableCellPropertiesBaseComparer() { }

        public bool Equals(TableCellPropertiesBase x, TableCellPropertiesBase y)
        {
            if (ReferenceEquals(x, y))
                return true;

            // The borders come last, so the scalar checks can reject a mismatch through && before
            // the four side-by-side border comparisons run.
            return x is not null && y is not null &&
                x.CellBackgroundColor == y.CellBackgroundColor &&
                x.VerticalAlignment == y.VerticalAlignment &&
                x.NoWrap == y.NoWrap &&
                ComparisonHelper.AreEquivalent(x.CellTopPadding, y.CellTopPadding) &&
                ComparisonHelper.AreEquivalent(x.CellBottomPadding, y.CellBottomPadding) &&
                ComparisonHelper.AreEquivalent(x.CellLeftPadding, y.CellLeftPadding) &&
                ComparisonHelper.AreEquivalent(x.CellRightPadding, y.CellRightPadding) &&
                TableCellBordersComparer.Instance.Equals(x.TableCellBorders,
                y.TableCellBorders);
        }

        /// <summary>
        /// Each value is folded in as hash * 23 ^ next, and a null value adds 0. A null
        /// TableCellBorders also adds 0; otherwise the borders comparer's hash is mixed in as the
        /// final term.
        /// </summary>
        public int GetHashCode(TableCellPropertiesBase obj) =>
            ((((((((obj.CellBackgroundColor?.GetHashCode() ?? 0) * 23 ^
            (obj.VerticalAlignment?.GetHashCode() ?? 0)) * 23) ^
            (obj.NoWrap?.GetHashCode() ?? 0)) * 23 ^
            (obj.CellTopPadding?.GetHashCode() ?? 0)) * 23 ^
            (obj.CellBottomPadding?.GetHashCode() ?? 0)) * 23 ^
            (obj.CellLeftPadding?.GetHashCode() ?? 0)) * 23 ^
            (obj.CellRightPadding?.GetHashCode() ?? 0)) * 23 ^
            (obj.TableCellBorders is not null
            ? TableCellBordersComparer.Instance.GetHashCode(obj.TableCellBorders)
            : 0);

        public static TableCellPropertiesBaseComparer Instance = new TableCellPropertiesBaseComparer();
    }
}

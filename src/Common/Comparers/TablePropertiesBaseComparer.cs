/*
 * Compares the table-level formatting of two property sets. Padding on all four sides and cell
 * spacing go through ComparisonHelper's tolerant check; background colour, alignment, layout and
 * right-to-left layout must match exactly; borders go through TableBordersComparer. The hash
 * covers the same ten properties in the same order.
 */
using System.Collections.Generic;
using DevExpress.XtraRichEdit.API.Native;


namespace Common.Comparers
{
    public sealed class TablePropertiesBaseComparer : IEqualityComparer<TablePropertiesBase>
    {
        public static TablePropertiesBaseComparer Instance = new TablePropertiesBaseComparer();

        private TablePropertiesBaseComparer()
        {
        }

        public bool Equals(TablePropertiesBase x, TablePropertiesBase y)
        {
            if (!ReferenceEquals(x, y))
            {
                // Through AreEquivalent, an unset padding matches a padding of 0, and values
                // within 0.0001 match each other, such as 5.00005 and 5.
                return (x != null) && (y != null) &&
                       ComparisonHelper.AreEquivalent(x.TopPadding, y.TopPadding)
                       && ComparisonHelper.AreEquivalent(x.BottomPadding, y.BottomPadding)
                       && ComparisonHelper.AreEquivalent(x.LeftPadding, y.LeftPadding)
                       && ComparisonHelper.AreEquivalent(x.RightPadding, y.RightPadding)
                       && ComparisonHelper.AreEquivalent(x.TableCellSpacing, y.TableCellSpacing)
                       && x.TableBackgroundColor == y.TableBackgroundColor
                       && TableBordersComparer.Instance.Equals(x.TableBorders, y.TableBorders)
                       && x.TableAlignment == y.TableAlignment
                       && x.TableLayout == y.TableLayout
                       && x.RightToLeftTableLayout == y.RightToLeftTableLayout;
            }

            return true;
        }

        public int GetHashCode(TablePropertiesBase obj)
        {
            // Each unset value and an unset border set contribute 0 before the fold that
            // multiplies by 23 and XORs the next value.
            return ((((((((
                        (obj.TopPadding?.GetHashCode() ?? 0) * 23
                        ^ (obj.BottomPadding?.GetHashCode() ?? 0)) * 23
                       ^ (obj.LeftPadding?.GetHashCode() ?? 0)) * 23
                      ^ (obj.RightPadding?.GetHashCode() ?? 0)) * 23
                     ^ (obj.TableCellSpacing?.GetHashCode() ?? 0)) * 23
                    ^ (obj.TableBackgroundColor?.GetHashCode() ?? 0)) * 23
                   ^ (obj.TableBorders != null ? TableBordersComparer.Instance.GetHashCode(obj.TableBorders) : 0)) * 23
                  ^ (obj.TableAlignment?.GetHashCode() ?? 0)) * 23
                 ^ (obj.TableLayout?.GetHashCode() ?? 0)) * 23
                ^ (obj.RightToLeftTableLayout?.GetHashCode() ?? 0);
        }
    }
}

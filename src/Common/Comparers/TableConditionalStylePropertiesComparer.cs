/*
 * Compares the conditional formatting of two table styles across thirteen conditional formatting
 * types, from the bottom-left cell to the whole table. Each type's entry is read through the
 * indexer and handed to TableConditionalStyleComparer, and the equality check stops at the first
 * differing type. The hash reads the same thirteen entries in the same order and combines them
 * into one value.
 */
using System.Collections.Generic;
using DevExpress.XtraRichEdit.API.Native;
using SuccincT.Functional;
using static DevExpress.XtraRichEdit.API.Native.ConditionalTableStyleFormattingTypes;


namespace Common.Comparers
{
    public sealed class TableConditionalStylePropertiesComparer : IEqualityComparer<TableConditionalStyleProperties>
    {
        public static TableConditionalStylePropertiesComparer Instance = new TableConditionalStylePropertiesComparer();

        private TableConditionalStylePropertiesComparer()
        {
        }

        public bool Equals(TableConditionalStyleProperties x, TableConditionalStyleProperties y)
        {
            // The same reference, including two nulls, is equal without reading any entry; past
            // this point a null on one side makes the pair unequal.
            if (ReferenceEquals(x, y))
            {
                return true;
            }

            // The static import of the formatting types lets each index read as a bare name such
            // as FirstRow.
            return (x != null) && (y != null)
                               && TableConditionalStyleComparer.Instance.Equals(x[BottomLeftCell], y[BottomLeftCell])
                               && TableConditionalStyleComparer.Instance.Equals(x[BottomRightCell], y[BottomRightCell])
                               && TableConditionalStyleComparer.Instance.Equals(x[EvenColumnBanding], y[EvenColumnBanding])
                               && TableConditionalStyleComparer.Instance.Equals(x[EvenRowBanding], y[EvenRowBanding])
                               && TableConditionalStyleComparer.Instance.Equals(x[FirstColumn], y[FirstColumn])
                               && TableConditionalStyleComparer.Instance.Equals(x[FirstRow], y[FirstRow])
                               && TableConditionalStyleComparer.Instance.Equals(x[LastColumn], y[LastColumn])
                               && TableConditionalStyleComparer.Instance.Equals(x[LastRow], y[LastRow])
                               && TableConditionalStyleComparer.Instance.Equals(x[OddColumnBanding], y[OddColumnBanding])
                               && TableConditionalStyleComparer.Instance.Equals(x[OddRowBanding], y[OddRowBanding])
                               && TableConditionalStyleComparer.Instance.Equals(x[TopLeftCell], y[TopLeftCell])
                               && TableConditionalStyleComparer.Instance.Equals(x[TopRightCell], y[TopRightCell])
                               && TableConditionalStyleComparer.Instance.Equals(x[WholeTable], y[WholeTable]);
        }

        public int GetHashCode(TableConditionalStyleProperties obj)
        {
            // SuccincT's Into passes each entry to the comparer's GetHashCode, the
            // null-conditional skips missing entries, and ?? turns them into 0. The running value
            // is multiplied by 23 and XORed with the next, so hashes 1 and 2 for the first two
            // entries give 23 ^ 2 = 21. In the default unchecked context the products wrap on
            // overflow.
            return (((((((((((
                         (obj[BottomLeftCell]?.Into(TableConditionalStyleComparer.Instance.GetHashCode) ?? 0) * 23
                         ^ (obj[BottomRightCell]?.Into(TableConditionalStyleComparer.Instance.GetHashCode) ?? 0)) * 23
                        ^ (obj[EvenColumnBanding]?.Into(TableConditionalStyleComparer.Instance.GetHashCode) ?? 0)) * 23
                       ^ (obj[EvenRowBanding]?.Into(TableConditionalStyleComparer.Instance.GetHashCode) ?? 0)) * 23
                      ^ (obj[FirstColumn]?.Into(TableConditionalStyleComparer.Instance.GetHashCode) ?? 0)) * 23
                     ^ (obj[FirstRow]?.Into(TableConditionalStyleComparer.Instance.GetHashCode) ?? 0)) * 23
                    ^ (obj[LastColumn]?.Into(TableConditionalStyleComparer.Instance.GetHashCode) ?? 0)) * 23
                   ^ (obj[LastRow]?.Into(TableConditionalStyleComparer.Instance.GetHashCode) ?? 0)) * 23
                  ^ (obj[OddColumnBanding]?.Into(TableConditionalStyleComparer.Instance.GetHashCode) ?? 0)) * 23
                 ^ (obj[OddRowBanding]?.Into(TableConditionalStyleComparer.Instance.GetHashCode) ?? 0)) * 23
                ^ (obj[TopLeftCell]?.Into(TableConditionalStyleComparer.Instance.GetHashCode) ?? 0)) * 23
               ^ (obj[TopRightCell]?.Into(TableConditionalStyleComparer.Instance.GetHashCode) ?? 0)) * 23
              ^ (obj[WholeTable]?.Into(TableConditionalStyleComparer.Instance.GetHashCode) ?? 0);
        }
    }
}

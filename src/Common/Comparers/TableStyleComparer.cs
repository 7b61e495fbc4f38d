/*
 * Decides whether two table styles are equal by name, primary flag and parent name. It then passes
 * both styles to the table, table-cell, paragraph and character property comparers, and finally
 * compares their conditional style properties. The checks run in that order and stop at the first
 * mismatch, and the hash folds the same eight parts with multiply-by-23 and XOR.
 */
using System.Collections.Generic;
using DevExpress.XtraRichEdit.API.Native;


namespace Common.Comparers
{
    public sealed class TableStyleComparer : IEqualityComparer<TableStyle>
    {
        public static TableStyleComparer Instance = new TableStyleComparer();

        private TableStyleComparer()
        {
        }

        public bool Equals(TableStyle x, TableStyle y)
        {
            if (!ReferenceEquals(x, y))
            {
                // The parent is matched by its name only, and each of the four property comparers
                // receives the whole style.
                return (x != null) && (y != null) &&
                       (x.Name == y.Name)
                       && (x.Primary == y.Primary)
                       && (x.Parent?.Name == y.Parent?.Name)
                       && TablePropertiesBaseComparer.Instance.Equals(x, y)
                       && TableCellPropertiesBaseComparer.Instance.Equals(x, y)
                       && ParagraphPropertiesBaseComparer.Instance.Equals(x, y)
                       && CharacterPropertiesBaseComparer.Instance.Equals(x, y)
                       && TableConditionalStylePropertiesComparer.Instance.Equals(x.ConditionalStyleProperties, y.ConditionalStyleProperties);
            }

            return true;
        }

        public int GetHashCode(TableStyle obj)
        {
            // Missing conditional style properties hash to 0.
            return (((((((obj.Name?.GetHashCode() ?? 0) * 23
                         ^ obj.Primary.GetHashCode()) * 23
                        ^ (obj.Parent?.Name.GetHashCode() ?? 0)) * 23
                       ^ TablePropertiesBaseComparer.Instance.GetHashCode(obj)) * 23
                      ^ TableCellPropertiesBaseComparer.Instance.GetHashCode(obj)) * 23
                     ^ ParagraphPropertiesBaseComparer.Instance.GetHashCode(obj)) * 23
                    ^ CharacterPropertiesBaseComparer.Instance.GetHashCode(obj)) * 23
                   ^ (obj.ConditionalStyleProperties != null ? TableConditionalStylePropertiesComparer.Instance.GetHashCode(obj.ConditionalStyleProperties) : 0);
        }
    }
}

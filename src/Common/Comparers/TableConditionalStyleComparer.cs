/*
 * Compares table conditional styles as four formatting layers: table, cell, paragraph and
 * character properties. The style is passed to each layer's comparer as that base type. The
 * equality test and the hash both combine the four layer results in the same order.
 */
using System.Collections.Generic;
using DevExpress.XtraRichEdit.API.Native;

namespace Common.Comparers
{
    public sealed class TableConditionalStyleComparer
        : IEqualityComparer<TableConditionalStyle>
    {
        private TableConditionalStyleComparer() { }

        /// <summary>
        /// All four layers must match, and &amp;&amp; stops at the first layer that differs.
        /// </summary>
        public bool Equals(TableConditionalStyle x, TableConditionalStyle y) =>
            ReferenceEquals(x, y) ||
            x is not null && y is not null &&
            TablePropertiesBaseComparer.Instance.Equals(x, y) &&
            TableCellPropertiesBaseComparer.Instance.Equals(x, y) &&
            ParagraphPropertiesBaseComparer.Instance.Equals(x, y) &&
            CharacterPropertiesBaseComparer.Instance.Equals(x, y);

        /// <summary>
        /// The four layer hashes are folded with the same hash * 23 ^ next step each layer uses
        /// internally, with the table layer first and the character layer last.
        /// </summary>
        public int GetHashCode(TableConditionalStyle obj) =>
            ((((TablePropertiesBaseComparer.Instance.GetHashCode(obj) * 23) ^
            TableCellPropertiesBaseComparer.Instance.GetHashCode(obj)) * 23) ^
            ParagraphPropertiesBaseComparer.Instance.GetHashCode(obj)) * 23 ^
            CharacterPropertiesBaseComparer.Instance.GetHashCode(obj);

        public static TableConditionalStyleComparer Instance = new TableConditionalStyleComparer();
    }
}

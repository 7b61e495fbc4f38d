/*
 * Immutable table of refresh items together with its reference id, row and column counts, and
 * code. The incoming sequence is enumerated once into a new list at construction, so later changes
 * to the source do not affect Items.
 */
using System.Collections.Generic;
using System.Linq;

namespace Essbase.RefreshLinks.Models
{
    public sealed class RefreshLinksTable
    {
        public RefreshLinksTable(IEnumerable<RefreshLinkItem> items, string referenceId, int rowCount, int columnCount, string code)
        {
            // A null reference id is stored as empty, so dictionary lookups keyed by ReferenceId
            // never receive null.
            ReferenceId = referenceId ?? string.Empty;
            RowCount = rowCount;
            ColumnCount = columnCount;
            Code = code;
            Items = items.ToList();
        }

        public IReadOnlyCollection<RefreshLinkItem> Items { get; }

        public string ReferenceId { get; }

        public int RowCount { get; }

        public int ColumnCount { get; }

        public string Code { get; }

        public static RefreshLinksTable CreateNonDpm(IEnumerable<RefreshLinkItem> items)
        {
            // Builds the non-DPM placeholder, which has an empty reference id and code and zero
            // rows and columns.
            return new RefreshLinksTable(items, string.Empty, 0, 0, string.Empty);
        }

        public RefreshLinksTable WithItems(IEnumerable<RefreshLinkItem> items)
        {
            // Returns a copy with a replaced item set and every other field kept.
            return new RefreshLinksTable(items, ReferenceId, RowCount, ColumnCount, Code);
        }
    }
}

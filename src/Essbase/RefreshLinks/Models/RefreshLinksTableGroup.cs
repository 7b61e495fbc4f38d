/*
 * Immutable group of tables whose total item count is summed once at construction; for example,
 * tables with 3 and 5 items give an ItemCount of 8. IsPerfect defaults to false unless the caller
 * passes true.
 */
using System.Collections.Generic;
using System.Linq;

namespace Essbase.RefreshLinks.Models
{
    public sealed class RefreshLinksTableGroup
    {
        public RefreshLinksTableGroup(IEnumerable<RefreshLinksTable> tables, bool isPerfect = false)
        {
            IsPerfect = isPerfect;
            Tables = tables.ToList();
            ItemCount = Tables.Sum(t => t.Items.Count);
        }

        public IReadOnlyList<RefreshLinksTable> Tables { get; }

        public int ItemCount { get; }

        public bool IsPerfect { get; }
    }
}

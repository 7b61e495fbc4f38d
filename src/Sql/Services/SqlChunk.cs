/*
 * Batches SQL cells for one connection. A chunk holds groups, and each group ties its table cells
 * to a context id and an optional table mapping. Item counts are summed across all groups.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Extensions;
using Data;
using Data.Interfaces;
using Sql.Models;
using SuccincT.Options;

namespace Sql.Services
{
    internal sealed class SqlChunk
    {
        public SqlChunk(IReadOnlyList<SqlChunkItemGroup> groups)
        {
            Groups = groups;
        }

        public IReadOnlyList<SqlChunkItemGroup> Groups { get; }
        public SqlDataConnection Connection { get; set; }

        public int ItemCount => Groups.Sum(g => g.Cells.Count);

        /// <summary>
        /// Returns the anchors of the given group and every later group, matching groups by
        /// reference; a group not in this chunk yields an empty result.
        /// </summary>
        public IReadOnlyCollection<ITagAnchor> GetRemainingItems(SqlChunkItemGroup group)
        {
            return Groups.SkipWhile(g => g != group).SelectMany(x => x.Cells.Select(c => c.Anchor)).ToReadOnly();
        }
    }

    internal sealed class SqlChunkItemGroup
    {
        public SqlChunkItemGroup(IReadOnlyCollection<ITableDataCellItem> cells, string contextId,
                                 Option<SqlTableMapping> tableMapping)
        {
            Cells = cells;
            TableMapping = tableMapping;
            ContextId = contextId;
        }

        public IReadOnlyCollection<ITableDataCellItem> Cells { get; }
        public Option<SqlTableMapping> TableMapping { get; }
        public string ContextId { get; }

        /// <summary>
        /// A new list is built on each access.
        /// </summary>
        public IReadOnlyList<ITagAnchor> Items => Cells.Select(c => c.Anchor).ToList();
        public int ItemCount => Cells.Count;
    }
}

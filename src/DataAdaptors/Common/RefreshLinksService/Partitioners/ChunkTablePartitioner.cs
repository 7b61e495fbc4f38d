/*
 * Makes one group per table reference id with no size limit, so tables of any size stay whole;
 * anchors with a null id form one group together.
 */
using System.Collections.Generic;
using System.Linq;
using Data;

namespace DataAdaptors.Common.RefreshLinksService.Partitioners
{
    public sealed class ChunkTablePartitioner<TConnection> : ChunkGroupPartitionerBase<TConnection> where TConnection : class
    {
        protected override IEnumerable<IEnumerable<ITagAnchor>> CreateGroups(
            IReadOnlyCollection<ITagAnchor> items,
            ChunkPartitionerSettings settings)
        {
            return items.GroupBy(i => i.TableReferenceId);
        }
    }
}

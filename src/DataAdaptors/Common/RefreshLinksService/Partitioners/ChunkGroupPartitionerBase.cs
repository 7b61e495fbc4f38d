using System.Collections.Generic;
using System.Linq;
using Common.Extensions;
using Data;
using log4net;

namespace DataAdaptors.Common.RefreshLinksService.Partitioners {
    /// <summary>
    /// Defines the <see cref="ChunkGroupPartitionerBase{TConnection}" />.
    /// </summary>
    /// <typeparam name="TConnection">.</typeparam>
    public abstract class ChunkGroupPartitionerBase<TConnection> where TConnection : class {
        /// <summary>
        /// Defines the Log.
        /// </summary>
        private static readonly ILog Log = LogManager.GetLogger(typeof(ChunkGroupPartitionerBase<>));

        /// <summary>
        /// The CreateChunks.
        /// </summary>
        /// <param name="items">The items<see cref="IReadOnlyCollection{ITagAnchor}"/>.</param>
        /// <param name="settings">The settings<see cref="ChunkPartitionerSettings"/>.</param>
        /// <returns>The non-empty chunks.</returns>
        public IReadOnlyCollection<GroupChunkInfo<TConnection>> CreateChunks(IReadOnlyCollection<ITagAnchor> items, ChunkPartitionerSettings settings) {
            // One chunk is made per allowed degree of parallelism, so the number of chunks caps
            // the parallel work.
            var chunks = new List<GroupChunkInfo<TConnection>>();
            for (int i = 0; i < settings.MaxDegreeOfParallelism; i++) {
                chunks.Add(new GroupChunkInfo<TConnection>());
            }

            foreach (IEnumerable<ITagAnchor> myGroup in this.CreateGroups(items, settings)) {
                // Greedy balancing: each group goes to the chunk that currently holds the fewest
                // items, and ties go to the earliest chunk. Groups are never split. For example,
                // groups of 5, 3 and 3 over 2 chunks give chunks of 5 and 6.
                int minChunkSize = chunks.Min(g => g.ItemCount);

                // First add group to smallest chunk
                chunks.First(g => g.ItemCount == minChunkSize).AddItemGroup(myGroup.ToList());
            }

            // Chunks that received no group are dropped, so the result can be shorter than
            // MaxDegreeOfParallelism, or empty when there are no items.
            IReadOnlyCollection<GroupChunkInfo<TConnection>> result = chunks.Where(g => g.ItemCount != 0).ToReadOnly();
            foreach (GroupChunkInfo<TConnection> chunk in result) {
                // Passing null is acceptable only because GroupChunkInfo ignores the connection
                // info argument.
                Log.Info($@"Chunk: {nameof(chunk.ItemCount)}: {chunk.ItemCount} (of {items.Count}); groups: {string.Join(", ", chunk.GetItemGroups(null).Select(g => g.Count))}");
            }

            return result;
        }

        /// <summary>
        /// The CreateGroups.
        /// </summary>
        /// <param name="items">The items<see cref="IReadOnlyCollection{ITagAnchor}"/>.</param>
        /// <param name="settings">The settings<see cref="ChunkPartitionerSettings"/>.</param>
        /// <returns>The groups of items.</returns>
        protected abstract IEnumerable<IEnumerable<ITagAnchor>> CreateGroups(IReadOnlyCollection<ITagAnchor> items, ChunkPartitionerSettings settings);
    }
}

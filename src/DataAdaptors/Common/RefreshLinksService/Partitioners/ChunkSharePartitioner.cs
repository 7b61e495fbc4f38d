/*
 * Chooses a group size that spreads the items evenly over MaxDegreeOfParallelism, then hands the
 * count to the range partitioner.
 */
using System.Collections.Generic;
using Data;

namespace DataAdaptors.Common.RefreshLinksService.Partitioners
{
    public sealed class ChunkSharePartitioner<TConnection> where TConnection : class
    {
        public IReadOnlyCollection<RangeChunkInfo<TConnection>> CreateChunks(
            IReadOnlyCollection<ITagAnchor> items,
            ChunkPartitionerSettings settings)
        {
            // Ceiling division: 25 items over 4 gives 7. Zero items give 0, which the range
            // partitioner turns into one empty chunk from 0 to 0.
            int preferredCellGroupSize = (items.Count + settings.MaxDegreeOfParallelism - 1) / settings.MaxDegreeOfParallelism;

            var normalizedSettings = new ChunkPartitionerSettings(
                settings.MaxDegreeOfParallelism,
                settings.MinItemsPerParallel,
                preferredCellGroupSize);

            var chunker = new ChunkRangePartitioner<TConnection>(normalizedSettings);
            return chunker.CreateChunks(items.Count);
        }
    }
}

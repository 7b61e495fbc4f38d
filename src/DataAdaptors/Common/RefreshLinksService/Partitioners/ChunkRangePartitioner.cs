/*
 * Divides a count of items into contiguous index ranges, one RangeChunkInfo per chunk, and logs
 * each range. The chunk count comes from the settings. Each chunk's start is the previous chunk's
 * end, so the ranges join without gaps.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Extensions;
using log4net;

namespace DataAdaptors.Common.RefreshLinksService.Partitioners
{
    public sealed class ChunkRangePartitioner<TConnection> where TConnection : class
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(ChunkRangePartitioner<>));
        private readonly ChunkPartitionerSettings _settings;

        public ChunkRangePartitioner(ChunkPartitionerSettings settings)
        {
            _settings = settings;
        }

        public IReadOnlyCollection<RangeChunkInfo<TConnection>> CreateChunks(int itemsCount)
        {
            int chunksCount = GetChunksCount(itemsCount, _settings.PreferredCellGroupSize);

            IReadOnlyCollection<RangeChunkInfo<TConnection>> chunks = Enumerable
                .Range(0, chunksCount)
                .Select(index => new RangeChunkInfo<TConnection>(index,
                                                                 GetStartItemIndex(index, chunksCount, itemsCount),
                                                                 GetEndItemIndex(index, chunksCount, itemsCount),
                                                                 _settings.PreferredCellGroupSize))
                .ToReadOnly();

            foreach (RangeChunkInfo<TConnection> chunk in chunks)
            {
                Log.Info($"Chunk: {nameof(chunk.Index)}: {chunk.Index}; {nameof(chunk.ItemCount)}: {chunk.ItemCount}; " +
                         $"{nameof(chunk.StartItemIndex)}: {chunk.StartItemIndex}; {nameof(chunk.EndItemIndex)}: {chunk.EndItemIndex}; " +
                         $"{nameof(_settings.PreferredCellGroupSize)}: {_settings.PreferredCellGroupSize}");
            }

            return chunks;
        }

        private int GetChunksCount(int itemsCount, int groupSize)
        {
            // A non-positive group size forces a single chunk regardless of item count.
            if (groupSize <= 0)
                return 1;

            // Example with Max 4 and Min 10: 100 items give 4 chunks, 25 give ceil(2.5) = 3, and 0
            // give 0 chunks, so the result is empty.
            if (itemsCount >= _settings.MinItemsPerParallel * _settings.MaxDegreeOfParallelism)
                return _settings.MaxDegreeOfParallelism;

            return (int)Math.Ceiling((double)itemsCount / _settings.MinItemsPerParallel);
        }

        private static int GetStartItemIndex(int chunkIndex, int chunksCount, int itemsCount)
        {
            if (chunkIndex == 0)
            {
                return 0;
            }

            return GetEndItemIndex(chunkIndex - 1, chunksCount, itemsCount);
        }

        private static int GetEndItemIndex(int chunkIndex, int chunksCount, int itemsCount)
        {
            // Integer division, so the remainder goes to chunk 0. Example: 25 items in 3 chunks
            // gives 8 per chunk, ends of 9, 17 and 25 and starts of 0, 9 and 17. The last end is
            // always itemsCount.
            int itemsInChunk = itemsCount / chunksCount;
            return itemsCount - itemsInChunk * (chunksCount - chunkIndex - 1);
        }
    }
}

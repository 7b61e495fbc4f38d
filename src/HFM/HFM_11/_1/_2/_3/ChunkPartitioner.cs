/*
 * Splits a count of items into contiguous chunks so that they can be processed in parallel. The
 * number of chunks is capped by the allowed degree of parallelism, and is reduced when there are
 * too few items to give each chunk the minimum share.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Extensions;

namespace HFM.HFM_11._1._2._3
{
    internal sealed class ChunkPartitioner
    {
        private readonly int _maxDegreeOfParallelism;
        private readonly int _minItemsPerParallel;

        public ChunkPartitioner(int maxDegreeOfParallelism, int minItemsPerParallel)
        {
            _maxDegreeOfParallelism = maxDegreeOfParallelism;
            _minItemsPerParallel = minItemsPerParallel;
        }

        public IReadOnlyCollection<HfmChunkInfo> CreateChunks(int itemsCount)
        {
            // When there are fewer items than a full set of minimum-size chunks, only enough
            // chunks are made for each to hold roughly the minimum; otherwise the cap is used.
            // Example: cap 4, minimum 10, 25 items gives ceil(25/10) = 3 chunks. Zero items gives
            // zero chunks and an empty result.
            var chunksCount = itemsCount < _minItemsPerParallel * _maxDegreeOfParallelism
                ? (int) Math.Ceiling((double) itemsCount / _minItemsPerParallel)
                : _maxDegreeOfParallelism;

            var chunkStep = chunksCount == 0 ? 0 : itemsCount / chunksCount;

            // Chunk boundaries are measured back from the end, so the integer-division remainder
            // lands in chunk 0. Example: 25 items, 3 chunks, step 8 gives [0,9), [9,17) and
            // [17,25).
            return Enumerable.Range(0, chunksCount)
                .Select(index => new HfmChunkInfo(index,
                    index == 0 ? 0 : itemsCount - chunkStep * (chunksCount - index),
                    itemsCount - chunkStep * (chunksCount - index - 1)))
                .ToReadOnly();
        }
    }
}

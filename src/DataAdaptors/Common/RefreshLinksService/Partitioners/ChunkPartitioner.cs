/*
 * Splits a collection of tag anchors into work chunks, choosing among four strategies: ranges
 * sized by share, tables grouped by filing indicator, one group per table, or plain ranges. Three
 * strategies are injected partitioners; the range strategy is built on each call from the given
 * settings. Every public method logs the settings, delegates, logs the resulting chunk count under
 * its own method name, and returns the chunks unchanged.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Common.Extensions;
using Data;
using Prism.Logging;

namespace DataAdaptors.Common.RefreshLinksService.Partitioners
{
    public sealed class ChunkPartitioner<TConnection> where TConnection : class
    {
        private readonly ChunkSharePartitioner<TConnection> _chunkSharePartitioner;
        private readonly ChunkTableGroupPartitioner<TConnection> _chunkTableGroupPartitioner;
        private readonly ChunkTablePartitioner<TConnection> _chunkTablePartitioner;
        private readonly ILoggerFacade _logger;

        public ChunkPartitioner(ChunkSharePartitioner<TConnection> chunkSharePartitioner,
                                ChunkTableGroupPartitioner<TConnection> chunkTableGroupPartitioner,
                                ChunkTablePartitioner<TConnection> chunkTablePartitioner,
                                ILoggerFacade logger)
        {
            _chunkSharePartitioner = chunkSharePartitioner;
            _chunkTableGroupPartitioner = chunkTableGroupPartitioner;
            _chunkTablePartitioner = chunkTablePartitioner;
            _logger = logger;
        }

        public IReadOnlyCollection<RangeChunkInfo<TConnection>> CreateShareChunks(
                       IReadOnlyCollection<ITagAnchor> items,
                       ChunkPartitionerSettings settings)
        {
            LogSettings(settings);
            // Range chunks whose size comes from spreading the items evenly over
            // MaxDegreeOfParallelism.
            IReadOnlyCollection<RangeChunkInfo<TConnection>> chunks = _chunkSharePartitioner.CreateChunks(items, settings);
            LogChunkCount(chunks);
            return chunks;
        }

        public IReadOnlyCollection<GroupChunkInfo<TConnection>> CreateTableGroupChunks(
                       IReadOnlyCollection<ITagAnchor> items,
                       ChunkPartitionerSettings settings)
        {
            LogSettings(settings);
            // Group chunks built from whole tables grouped by filing indicator.
            IReadOnlyCollection<GroupChunkInfo<TConnection>> chunks = _chunkTableGroupPartitioner.CreateChunks(items, settings);
            LogChunkCount(chunks);
            return chunks;
        }

        public IReadOnlyCollection<GroupChunkInfo<TConnection>> CreateTableChunks(
                       IReadOnlyCollection<ITagAnchor> items,
                       ChunkPartitionerSettings settings)
        {
            LogSettings(settings);
            // Group chunks with one group per table reference id.
            IReadOnlyCollection<GroupChunkInfo<TConnection>> chunks = _chunkTablePartitioner.CreateChunks(items, settings);
            LogChunkCount(chunks);
            return chunks;
        }

        public IReadOnlyCollection<RangeChunkInfo<TConnection>> CreateRangeChunks(
                       IReadOnlyCollection<ITagAnchor> items,
                       ChunkPartitionerSettings settings)
        {
            LogSettings(settings);
            // Only the item count is used; this strategy never examines the anchors themselves.
            var chunker = new ChunkRangePartitioner<TConnection>(settings);
            IReadOnlyCollection<RangeChunkInfo<TConnection>> chunks = chunker.CreateChunks(items.Count);
            LogChunkCount(chunks);
            return chunks;
        }

        private void LogSettings(ChunkPartitionerSettings settings)
        {
            // Writes all three settings on one info line before each partitioning.
            _logger.Info("ChunkPartitioner settings: " +
                         $"{nameof(settings.MaxDegreeOfParallelism)}: {settings.MaxDegreeOfParallelism}; " +
                         $"{nameof(settings.MinItemsPerParallel)}: {settings.MinItemsPerParallel}; " +
                         $"{nameof(settings.PreferredCellGroupSize)}: {settings.PreferredCellGroupSize}; ");
        }

        /// <summary>
        /// CallerMemberName supplies the calling public method's name. Range and group chunk
        /// collections both fit the ChunkInfo parameter through the covariance of
        /// IReadOnlyCollection.
        /// </summary>
        private void LogChunkCount(IReadOnlyCollection<ChunkInfo<TConnection>> chunks, [CallerMemberName] string method = null)
        {
            _logger.Info($"Method: {method}; chunk count: {chunks.Count}");
        }
    }
}

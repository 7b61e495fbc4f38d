using System.Linq;
using DataAdaptors.Common.RefreshLinksService.Partitioners;
using Xunit;

namespace GalveRia.Tests.DataAdaptorsCommon
{
    /// <summary>
    /// The refresh of linked values splits a document's anchors into index ranges that run side by
    /// side, as ChunkPartitioner.CreateRangeChunks builds its range partitioner from the settings.
    /// </summary>
    public class ChunkRangePartitionerTests
    {
        [Fact]
        public void RangeChunksCoverEveryItemOnceAndTheFirstTakesTheRemainder()
        {
            var chunks = new ChunkRangePartitioner<object>(new ChunkPartitionerSettings(3, 2, 5)).CreateChunks(10).ToList();

            Assert.Equal(new[] { 0, 4, 7 }, chunks.Select(c => c.StartItemIndex));
            Assert.Equal(new[] { 4, 7, 10 }, chunks.Select(c => c.EndItemIndex));
            Assert.Equal(new[] { false, true, true }, chunks.Select(c => c.ShouldCopyConnection));
        }

        [Fact]
        public void TooFewItemsForEveryWorkerGiveOneChunkPerMinimumRoundedUp()
        {
            var chunks = new ChunkRangePartitioner<object>(new ChunkPartitionerSettings(4, 10, 5)).CreateChunks(25);

            Assert.Equal(3, chunks.Count);
            Assert.Equal(25, chunks.Sum(c => c.ItemCount));
        }

        [Fact]
        public void NoGroupSizeKeepsEverythingInOneChunk()
        {
            var chunks = new ChunkRangePartitioner<object>(new ChunkPartitionerSettings(4, 10, 0)).CreateChunks(25);

            Assert.Equal(25, chunks.Single().ItemCount);
        }
    }
}

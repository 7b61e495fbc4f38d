/*
 * Holds three unvalidated, immutable numbers that steer partitioning: the cap on chunk count, the
 * minimum items per chunk below that cap, and the preferred group size.
 */
namespace DataAdaptors.Common.RefreshLinksService.Partitioners
{
    public sealed class ChunkPartitionerSettings
    {
        public ChunkPartitionerSettings(int maxDegreeOfParallelism, int minItemsPerParallel, int preferredCellGroupSize)
        {
            MaxDegreeOfParallelism = maxDegreeOfParallelism;
            MinItemsPerParallel = minItemsPerParallel;
            PreferredCellGroupSize = preferredCellGroupSize;
        }

        public int MaxDegreeOfParallelism { get; }
        public int MinItemsPerParallel { get; }
        public int PreferredCellGroupSize { get; }
    }
}

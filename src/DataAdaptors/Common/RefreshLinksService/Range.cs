namespace DataAdaptors.Common.RefreshLinksService {
    /// <summary>
    /// Defines the <see cref="Range" />.
    /// </summary>
    public sealed class Range {
        /// <summary>
        /// Initializes a new instance of the <see cref="Range" /> class.
        /// </summary>
        /// <param name="startIndex">The startIndex<see cref="int" />.</param>
        /// <param name="count">The count<see cref="int" />.</param>
        public Range(int startIndex, int count) {
            // No checks are made here. Negative or oversized values only fail later, for example
            // in List.GetRange.
            this.StartIndex = startIndex;
            this.Count = count;
        }

        /// <summary>
        /// Gets the StartIndex.
        /// </summary>
        public int StartIndex { get; }

        /// <summary>
        /// Gets the Count.
        /// </summary>
        public int Count { get; }
    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using Data;

namespace DataAdaptors.Common.RefreshLinksService {
    /// <summary>
    /// Defines the <see cref="RangeChunkInfo{TConnection}" />.
    /// </summary>
    /// <typeparam name="TConnection">.</typeparam>
    public sealed class RangeChunkInfo<TConnection> : ChunkInfo<TConnection> where TConnection : class {
        /// <summary>
        /// Defines the _groupSize.
        /// </summary>
        private readonly int _groupSize;

        /// <summary>
        /// Initializes a new instance of the <see cref="RangeChunkInfo{TConnection}"/> class.
        /// </summary>
        /// <param name="index">The index<see cref="int"/>.</param>
        /// <param name="startItemIndex">The startItemIndex<see cref="int"/>.</param>
        /// <param name="endItemIndex">The endItemIndex<see cref="int"/>.</param>
        /// <param name="groupSize">The groupSize<see cref="int"/>.</param>
        public RangeChunkInfo(int index, int startItemIndex, int endItemIndex, int groupSize) {
            // A group size of zero or less means the whole chunk forms a single group, as handled
            // in GetGroupRanges.
            this._groupSize = groupSize;

            // Index 0 marks the chunk that can use the original connection, as decided by
            // ShouldCopyConnection.
            this.Index = index;
            this.StartItemIndex = startItemIndex;
            // EndItemIndex is exclusive, so ItemCount is End minus Start. For example, Start 10
            // and End 35 give 25 items.
            this.EndItemIndex = endItemIndex;
        }

        /// <summary>
        /// Gets the Index.
        /// </summary>
        public int Index { get; }

        /// <summary>
        /// Gets the StartItemIndex.
        /// </summary>
        public int StartItemIndex { get; }

        /// <summary>
        /// Gets the EndItemIndex.
        /// </summary>
        public int EndItemIndex { get; }

        /// <summary>
        /// Gets a value indicating whether ShouldCopyConnection.
        /// </summary>
        public override bool ShouldCopyConnection => this.Index != 0;

        /// <summary>
        /// Gets the ItemCount.
        /// </summary>
        public override int ItemCount => this.EndItemIndex - this.StartItemIndex;

        /// <summary>
        /// The GetItemGroups.
        /// </summary>
        /// <param name="connectionInfo">The connectionInfo<see cref="ConnectionInfo{TConnection}"/>.</param>
        /// <returns>The item groups, one <see cref="RangeItemGroup"/> per range.</returns>
        public override IEnumerable<IReadOnlyList<ITagAnchor>> GetItemGroups(ConnectionInfo<TConnection> connectionInfo) {
            // Each range is wrapped in a RangeItemGroup so GetRemainingItems can later recover
            // where that group starts.
            return this.GetGroupRanges().Select(range => new RangeItemGroup(connectionInfo.GetItemsRange(range), range));
        }

        /// <summary>
        /// The GetRemainingItems.
        /// </summary>
        /// <param name="connectionInfo">The connectionInfo<see cref="ConnectionInfo{TConnection}"/>.</param>
        /// <param name="startGroup">The startGroup of <see cref="IReadOnlyList{ITagAnchor}"/>.</param>
        /// <returns>The <see cref="IReadOnlyList{ITagAnchor}"/>.</returns>
        public override IReadOnlyList<ITagAnchor> GetRemainingItems(ConnectionInfo<TConnection> connectionInfo, IReadOnlyList<ITagAnchor> startGroup) {
            // This cast throws InvalidCastException unless startGroup came from this class's
            // GetItemGroups.
            var groupInfo = (RangeItemGroup)startGroup;
            // Takes everything from the group's start to the chunk end. For example, a group
            // starting at 20 with End 35 gives Range(20, 15).
            return connectionInfo.GetItemsRange(new Range(groupInfo.Range.StartIndex, this.EndItemIndex - groupInfo.Range.StartIndex));
        }

        /// <summary>
        /// The GetGroupRanges.
        /// </summary>
        /// <returns>The <see cref="IEnumerable{Range}"/>.</returns>
        public IEnumerable<Range> GetGroupRanges() {
            if (this._groupSize <= 0) {
                yield return new Range(this.StartItemIndex, this.ItemCount);
                yield break;
            }

            // Ranges are produced lazily. With Start 10, End 35 and group size 10, the ranges are
            // (10,10), (20,10) and (30,5); only the last range is shortened.
            int itemIndex = this.StartItemIndex;
            while (itemIndex < this.EndItemIndex) {
                int count = Math.Min(this._groupSize, this.EndItemIndex - itemIndex);
                yield return new Range(itemIndex, count);
                itemIndex += this._groupSize;
            }
        }
    }
}

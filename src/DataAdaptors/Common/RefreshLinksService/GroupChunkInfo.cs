using System.Collections.Generic;
using System.Linq;
using Data;

namespace DataAdaptors.Common.RefreshLinksService {
    /// <summary>
    /// Defines the <see cref="GroupChunkInfo{TConnection}" />.
    /// </summary>
    /// <typeparam name="TConnection">.</typeparam>
    public class GroupChunkInfo<TConnection> : ChunkInfo<TConnection> where TConnection : class {
        /// <summary>
        /// Defines the _groups.
        /// </summary>
        private readonly List<IReadOnlyList<ITagAnchor>> _groups = new List<IReadOnlyList<ITagAnchor>>();

        /// <summary>
        /// Defines the _itemCount.
        /// </summary>
        private int _itemCount;

        /// <summary>
        /// Gets a value indicating whether [should copy connection].
        /// </summary>
        public override bool ShouldCopyConnection { get; } = false;

        /// <summary>
        /// Gets the item count.
        /// </summary>
        public override int ItemCount => this._itemCount;

        /// <summary>
        /// The AddItemGroup.
        /// </summary>
        /// <param name="group">The group<see cref="IReadOnlyList{ITagAnchor}"/>.</param>
        public void AddItemGroup(IReadOnlyList<ITagAnchor> group) {
            // Groups are kept whole and in the order added, and ItemCount is the running sum of
            // their sizes. For example, groups of 3 and 5 give ItemCount 8.
            this._groups.Add(group);
            this._itemCount += group.Count;
        }

        /// <summary>
        /// Gets the item groups.
        /// </summary>
        /// <param name="connectionInfo">The connection info<see cref="ConnectionInfo{TConnection}"/>.</param>
        /// <returns>A list of items.</returns>
        public override IEnumerable<IReadOnlyList<ITagAnchor>> GetItemGroups(ConnectionInfo<TConnection> connectionInfo) {
            // The connection info is ignored, so callers may pass null, as the partitioner's
            // logging does.
            return this._groups;
        }

        /// <summary>
        /// Gets the remaining items.
        /// </summary>
        /// <param name="connectionInfo">The connection info<see cref="ConnectionInfo{TConnection}"/>.</param>
        /// <param name="startGroup">The start group<see cref="IReadOnlyList{ITagAnchor}"/>.</param>
        /// <returns>A list of items.</returns>
        public override IReadOnlyList<ITagAnchor> GetRemainingItems(ConnectionInfo<TConnection> connectionInfo, IReadOnlyList<ITagAnchor> startGroup) {
            // Matching uses Equals, which is reference equality unless the group type overrides
            // it. If startGroup is not one of the stored groups, the result is empty; otherwise it
            // holds that group and every later one, flattened.
            return this._groups.SkipWhile(g => !Equals(g, startGroup))
                .SelectMany(x => x)
                .ToList();
        }
    }
}

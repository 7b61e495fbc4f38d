using System.Collections.Generic;
using Data;

namespace DataAdaptors.Common.RefreshLinksService {
    /// <summary>
    /// Defines the <see cref="ChunkInfo{TConnection}" /> class.
    /// </summary>
    /// <typeparam name="TConnection">.</typeparam>
    public abstract class ChunkInfo<TConnection> where TConnection : class {
        /// <summary>
        /// Gets a value indicating whether [should copy connection].
        /// </summary>
        public abstract bool ShouldCopyConnection { get; }

        /// <summary>
        /// Gets or sets the connection.
        /// </summary>
        public TConnection Connection { get; set; }

        /// <summary>
        /// Gets the item count.
        /// </summary>
        public abstract int ItemCount { get; }

        /// <summary>
        /// Gets the item groups.
        /// </summary>
        /// <param name="connectionInfo">The connection info.</param>
        /// <returns>A list of items.</returns>
        public abstract IEnumerable<IReadOnlyList<ITagAnchor>> GetItemGroups(ConnectionInfo<TConnection> connectionInfo);

        /// <summary>
        /// Gets the remaining items.
        /// </summary>
        /// <param name="connectionInfo">The connection info.</param>
        /// <param name="startGroup">The start group.</param>
        /// <returns>A list of items.</returns>
        public abstract IReadOnlyList<ITagAnchor> GetRemainingItems(ConnectionInfo<TConnection> connectionInfo, IReadOnlyList<ITagAnchor> startGroup);
    }
}

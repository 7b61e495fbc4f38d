/*
 * Immutable result that holds the added, updated and removed versionable items together with a
 * HasChanges flag.
 */
using System.Collections.Generic;
using System.Linq;
using EnsureThat;

namespace Common
{
    public sealed class VersionChangeResult
    {
        #region CONSTRUCTORS

        public VersionChangeResult(
            IReadOnlyCollection<IVersionable> addedItems,
            IReadOnlyCollection<IVersionable> updatedItems,
            IReadOnlyCollection<IVersionable> removedItems)
        {
            // Each collection must be non-null, otherwise EnsureThat throws; empty collections are
            // accepted.
            Ensure.That(addedItems, nameof(addedItems)).IsNotNull();
            Ensure.That(updatedItems, nameof(updatedItems)).IsNotNull();
            Ensure.That(removedItems, nameof(removedItems)).IsNotNull();

            AddedItems = addedItems;
            UpdatedItems = updatedItems;
            RemovedItems = removedItems;

            // Computed once from the stored references. All three collections empty gives false,
            // and a single removed item gives true.
            HasChanges = AddedItems.Any()
                         || UpdatedItems.Any()
                         || RemovedItems.Any();
        }

        #endregion CONSTRUCTORS

        #region PROPERTIES

        public IReadOnlyCollection<IVersionable> AddedItems { get; }

        public IReadOnlyCollection<IVersionable> UpdatedItems { get; }

        public IReadOnlyCollection<IVersionable> RemovedItems { get; }

        public bool HasChanges { get; }

        #endregion PROPERTIES
    }
}

/*
 * Compares an old and a current set of versionable items by Id and sorts them into added, removed
 * and updated groups. DetectChanges loads each input into a HashSet keyed by the nested Id
 * comparer and then runs three set queries over them. Ids found only now are added, and Ids found
 * only before are removed. Ids found in both count as updated only when the current item is newer,
 * so unchanged items appear in no group.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using Common.Extensions;
using EnsureThat;
using RefreshLinks.Contracts;
using RefreshLinks.Contracts.Services;

namespace RefreshLinks.Services
{
    internal class VersionChangeDetectService : IVersionChangeDetectService
    {
        /// <summary>
        /// Two items are equal when their Ids match, whatever their other contents; a null on
        /// either side is never equal, not even to another null.
        /// </summary>
        private class VersionableItemsComparer : IEqualityComparer<IVersionable>
        {
            public bool Equals(IVersionable x, IVersionable y)
            {
                if (x is null || y is null)
                {
                    return false;
                }

                return x.Id == y.Id;
            }

            public int GetHashCode(IVersionable obj)
            {
                return obj.Id.GetHashCode();
            }
        }

        public VersionChangeResult DetectChanges(IEnumerable<IVersionable> oldItems, IEnumerable<IVersionable> currentItems)
        {
            Ensure.That(oldItems, "oldItems").IsNotNull();
            Ensure.That(currentItems, "currentItems").IsNotNull();
            
            // Duplicate Ids in an input collapse to their first occurrence, which also keeps
            // ToDictionary in GetUpdatedItems from meeting a repeated key.
            var oldItemsHash = new HashSet<IVersionable>(oldItems, new VersionableItemsComparer());
            var currentItemsHash = new HashSet<IVersionable>(currentItems, new VersionableItemsComparer());

            // execute queries
            var addedItems = GetAddedItems(oldItemsHash, currentItemsHash);
            // Example: old Ids {A, B} and current Ids {B, C} give added {C}, removed {A}, and
            // updated {B} only if the current B is newer.
            var removedItems = GetRemovedItems(oldItemsHash, currentItemsHash);
            var updatedItems = GetUpdatedItems(oldItemsHash, currentItemsHash);

            return new VersionChangeResult(addedItems, updatedItems, removedItems);
        }

        private static IReadOnlyCollection<IVersionable> GetAddedItems(IEnumerable<IVersionable> oldItemsHash,
            IEnumerable<IVersionable> currentItemsHash)
        {
            return currentItemsHash.Except(oldItemsHash, new VersionableItemsComparer())
                .ToReadOnly();
        }

        private static IReadOnlyCollection<IVersionable> GetRemovedItems(IEnumerable<IVersionable> oldItemsHash,
            IEnumerable<IVersionable> currentItemsHash)
        {
            return oldItemsHash.Except(currentItemsHash, new VersionableItemsComparer())
                .ToReadOnly();
        }

        private static IReadOnlyCollection<IVersionable> GetUpdatedItems(IEnumerable<IVersionable> oldItems,
            IEnumerable<IVersionable> currentItems)
        {
            var oldItemsById = oldItems.ToDictionary(i => i.Id, i => i);

            return currentItems
                .Where(c => IsTimeStampNewer(c, oldItemsById)).ToReadOnly();
        }

        private static bool IsTimeStampNewer(IVersionable currentItem, IDictionary<Guid, IVersionable> oldItemsById)
        {
            // The current item is compared only with the old item holding its Id, so an item with
            // no old counterpart, that is an added one, is never reported as updated.
            return oldItemsById.TryGetValue(currentItem.Id, out var oldItem) &&
                   currentItem.IsNewerThan(oldItem);
        }
    }
}

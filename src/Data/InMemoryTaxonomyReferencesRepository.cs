/*
 * Holds taxonomy identifiers in a plain list looked up by UniqueId. AddOrUpdate and Remove find
 * the first match with TryFind before changing the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Extensions;
using Data.Interfaces;
using EnsureThat;

namespace Data
{
    public sealed class InMemoryTaxonomyReferencesRepository : ITaxonomyReferencesRepository
    {
        private readonly IList<ITaxonomyIdentifier> _taxonomyReferences = new List<ITaxonomyIdentifier>();

        public IReadOnlyCollection<ITaxonomyIdentifier> GetAllTaxonomies() => _taxonomyReferences.ToReadOnly();

        public bool IsEmpty => !_taxonomyReferences.Any();

        /// <summary>
        /// No duplicate check: the same identifier or UniqueId can be added more than once, and
        /// lookups then see only the first.
        /// </summary>
        public void Add(ITaxonomyIdentifier taxonomyIdentifier)
        {
            Ensure.That(taxonomyIdentifier, nameof(taxonomyIdentifier)).IsNotNull();

            _taxonomyReferences.Add(taxonomyIdentifier);
        }

        public void AddRange(IEnumerable<ITaxonomyIdentifier> taxonomyIdentifiers)
        {
            Ensure.That(taxonomyIdentifiers, nameof(taxonomyIdentifiers)).IsNotNull();

            // Unlike in Add, the individual items are not null-checked.
            foreach (var taxonomyIdentifier in taxonomyIdentifiers)
            {
                _taxonomyReferences.Add(taxonomyIdentifier);
            }
        }

        public void AddOrUpdate(ITaxonomyIdentifier taxonomyIdentifier)
        {
            Ensure.That(taxonomyIdentifier, nameof(taxonomyIdentifier)).IsNotNull();

            var foundItem = TryFind(taxonomyIdentifier.UniqueId);

            if (foundItem != null)
            {
                // The old entry is removed and the new one appended, so an updated identifier
                // moves to the end of the list.
                _taxonomyReferences.Remove(foundItem);
            }

            Add(taxonomyIdentifier);
        }

        /// <summary>
        /// Compares with ordinal string equality and returns null when nothing matches.
        /// </summary>
        public ITaxonomyIdentifier TryFind(string taxonomyId) => _taxonomyReferences.FirstOrDefault(s => s.UniqueId == taxonomyId);

        public void Remove(string taxonomyId)
        {
            var taxonomyReference = TryFind(taxonomyId);

            if (taxonomyReference == null)
            {
                throw new InvalidOperationException("TaxonomyIdentifier not found: " + taxonomyId);
            }

            _taxonomyReferences.Remove(taxonomyReference);
        }

        public void RemoveRange(IEnumerable<string> taxonomyIds)
        {
            Ensure.That(taxonomyIds, nameof(taxonomyIds)).IsNotNull();

            // Stops at the first unknown id with InvalidOperationException, leaving the ids before
            // it already removed.
            foreach (var taxonomyId in taxonomyIds)
            {
                Remove(taxonomyId);
            }
        }

        public void Clear()
        {
            _taxonomyReferences.Clear();
        }
    }
}

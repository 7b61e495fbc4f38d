/*
 * Summarizes what a taxonomy migration removed: separate counts for tags and tuples, plus one
 * combined read-only list with the tags first and the tuples after them.
 */
using System.Collections.Generic;
using System.Linq;

using Data.Interfaces;

using EnsureThat;

using global::Common.Extensions;

namespace Services.Contracts.TaxonomyMigration
{
    public sealed class TaxonomyMigrationResult
    {
        public TaxonomyMigrationResult(IReadOnlyCollection<IXbrlDisplayItem> removedTags, IReadOnlyCollection<IXbrlDisplayItem> removedTuples)
        {
            Ensure.That(removedTags, nameof(removedTags)).IsNotNull();
            Ensure.That(removedTuples, nameof(removedTuples)).IsNotNull();

            // The counts are taken once here; for example, 2 tags and 3 tuples give counts of 2
            // and 3 and a combined list of five items.
            this.RemovedTagsCount = removedTags.Count;
            this.RemovedTuplesCount = removedTuples.Count;
            this.RemovedXbrlItems = removedTags.Concat(removedTuples).ToReadOnly();
        }

        public int RemovedTagsCount { get; }
        public int RemovedTuplesCount { get; }
        public IReadOnlyCollection<IXbrlDisplayItem> RemovedXbrlItems { get; }
    }
}

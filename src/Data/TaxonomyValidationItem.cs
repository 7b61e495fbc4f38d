/*
 * An immutable record that pairs a taxonomy with its group for validation. The constructor rejects
 * null arguments, takes the id and display name from the taxonomy, and takes the group's label and
 * entry-compatibility flag.
 */
using EnsureThat;

namespace Data
{
    public sealed class TaxonomyValidationItem
    {
        public TaxonomyValidationItem(TaxonomySelectorItem taxonomyGroup, TaxonomySelectorItem taxonomy)
        {
            Ensure.That(taxonomyGroup, nameof(taxonomyGroup)).IsNotNull();
            Ensure.That(taxonomy, nameof(taxonomy)).IsNotNull();

            TaxonomyId = taxonomy.UniqueId;
            TaxonomyName = taxonomy.DisplayName;
            TaxonomyGroupName = taxonomyGroup.Label;
            // Compatibility comes from the group, not from the taxonomy node itself.
            EntriesCompatible = taxonomyGroup.EntriesCompatible;
        }

        public string TaxonomyId { get; }
        public string TaxonomyName { get; }
        public string TaxonomyGroupName { get; }
        public bool EntriesCompatible { get; }
    }
}

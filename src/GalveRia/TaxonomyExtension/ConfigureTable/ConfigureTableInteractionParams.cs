/*
 * Carries the taxonomy that the configure-table dialog edits; the constructor rejects a null
 * taxonomy through EnsureThat.
 */
using EnsureThat;
using Common.Interaction;
using Data;

namespace GalveRia.TaxonomyExtension.ConfigureTable
{
    internal sealed class ConfigureTableInteractionParams : IInteractionParams
    {
        public ConfigureTableInteractionParams(ApplicationTaxonomy taxonomy)
        {
            Ensure.That(taxonomy, nameof(taxonomy)).IsNotNull();

            Taxonomy = taxonomy;
        }

        public ApplicationTaxonomy Taxonomy { get; }
    }
}

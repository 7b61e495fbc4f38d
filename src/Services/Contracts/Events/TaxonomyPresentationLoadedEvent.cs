/*
 * Domain event carrying a taxonomy; a null taxonomy makes construction throw, so handlers can read
 * the property without checking for null.
 */
using Common.Events;

using Data;

using EnsureThat;

namespace Services.Contracts.Events
{
    public sealed class TaxonomyPresentationLoadedEvent : IDomainEvent
    {
        public TaxonomyPresentationLoadedEvent(ApplicationTaxonomy taxonomy)
        {
            Ensure.That(taxonomy, nameof(taxonomy)).IsNotNull();

            this.Taxonomy = taxonomy;
        }

        public ApplicationTaxonomy Taxonomy { get; }
    }
}

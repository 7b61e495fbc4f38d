/*
 * Domain event carrying the newly active taxonomy and a flag telling whether it is new for the
 * document; neither value is null-checked.
 */
using Common.Events;

using Data;

namespace Services.Contracts.Events
{
    public class ActiveTaxonomyChangedEvent : IDomainEvent
    {
        public ActiveTaxonomyChangedEvent(ApplicationTaxonomy taxonomy, bool isNewTaxonomyForDocument)
        {
            this.Taxonomy = taxonomy;
            this.IsNewTaxonomyForDocument = isNewTaxonomyForDocument;
        }

        public ApplicationTaxonomy Taxonomy { get; }
        public bool IsNewTaxonomyForDocument { get; }
    }
}

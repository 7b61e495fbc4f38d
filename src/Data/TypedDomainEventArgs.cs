/*
 * Event data naming a typed domain, its taxonomy and dimension, and its previous display name.
 */
using System;

namespace Data
{
    public class TypedDomainEventArgs : EventArgs
    {
        public string TaxonomyId { get; set; }

        public string TypedDimensionId { get; set; }

        public Guid TypedDomainId { get; set; }

        public string OldDisplayName { get; set; }
    }
}

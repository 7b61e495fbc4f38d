/*
 * Domain event that carries the per-item outcomes of one synchronization run and the category of
 * items that run covered.
 */
using System.Collections.Generic;
using Common.Events;
using EnsureThat;


namespace RefreshLinks.Contracts
{
    public sealed class RefreshLinksSynchronizationFinishedEvent : IDomainEvent
    {
        public RefreshLinksSynchronizationFinishedEvent(IReadOnlyCollection<SynchronizationResultItem> results, SynchronizationType synchronizationType)
        {
            // Null results are rejected, so consumers can enumerate Results without a null check,
            // though the collection may be empty.
            Ensure.That(results, nameof(results)).IsNotNull();

            Results = results;
            SynchronizationType = synchronizationType;
        }

        public IReadOnlyCollection<SynchronizationResultItem> Results { get; }

        public SynchronizationType SynchronizationType { get; }
    }
}

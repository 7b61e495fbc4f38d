/*
 * Domain event that carries a validation result container to whatever handles loading validation
 * results.
 */
using Common.Events;

using EnsureThat;

namespace Validation.Contracts.Events
{
    public sealed class LoadValidationResultsRequestedEvent : IDomainEvent
    {
        public LoadValidationResultsRequestedEvent(
            ValidationResultContainer validationResultContainer)
        {
            // Null is rejected at construction, so handlers can read ValidationResultContainer
            // without a null check.
            Ensure.That(validationResultContainer, nameof(validationResultContainer)).IsNotNull();

            ValidationResultContainer = validationResultContainer;
        }

        public ValidationResultContainer ValidationResultContainer { get; }
    }
}

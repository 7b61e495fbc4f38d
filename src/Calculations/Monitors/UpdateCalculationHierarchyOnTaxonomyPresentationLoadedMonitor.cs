/*
 * Reacts to a loaded taxonomy presentation by passing the event's taxonomy to the synchronization
 * service. That service aligns the calculation hierarchy with the presentation. The monitor keeps
 * no state of its own.
 */
namespace Calculations.Monitors {
    using Calculations.Services;
    using Common.Events;
    using global::Services.Contracts.Events;
    using EnsureThat;

    internal sealed class UpdateCalculationHierarchyOnTaxonomyPresentationLoadedMonitor : IHandles<TaxonomyPresentationLoadedEvent> {
        private readonly ICalculationHierarchySynchronizationService _calculationHierarchySynchronizationService;

        public UpdateCalculationHierarchyOnTaxonomyPresentationLoadedMonitor(
            ICalculationHierarchySynchronizationService calculationHierarchySynchronizationService) {
            Ensure.That(calculationHierarchySynchronizationService, nameof(calculationHierarchySynchronizationService))
                  .IsNotNull();

            _calculationHierarchySynchronizationService = calculationHierarchySynchronizationService;
        }

        public void Handle(TaxonomyPresentationLoadedEvent @event) {
            // This runs on every such event, so the hierarchy is synchronized again each time a
            // presentation loads. The taxonomy is not checked here.
            _calculationHierarchySynchronizationService.SynchronizeWithFreeFormatTaxonomyPresentation(@event.Taxonomy);
        }
    }
}

/*
 * Passes the source XML and entry point ID from each calculations-loaded event to the calculations
 * loader. Loading therefore follows every such event.
 */
namespace Calculations.Monitors {
    using Common.Events;
    using global::Services.Contracts.Events;
    using EnsureThat;

    internal sealed class UpdateRepositoryOnCalculationSourceLoadedMonitor : IHandles<CalculationsLoadedEvent> {
        private readonly ICalculationsLoader _calculationsLoader;

        public UpdateRepositoryOnCalculationSourceLoadedMonitor(ICalculationsLoader calculationsLoader) {
            Ensure.That(calculationsLoader, nameof(calculationsLoader)).IsNotNull();
            _calculationsLoader = calculationsLoader;
        }

        public void Handle(CalculationsLoadedEvent @event) {
            // Neither value is checked here before the loader receives it.
            _calculationsLoader.LoadCalculations(@event.SourceXml, @event.EntryPointId);
        }
    }
}

namespace Calculations.Monitors {
    using Calculations.Contracts;
    using Common.Events;
    using Data.Events;
    using EnsureThat;

    /// <summary>
    /// Handles document closing by emptying both the core and the extension calculation
    /// hierarchies, so no rules from the closed document remain for the next one.
    /// </summary>
    internal sealed class ClearCalculationHierarchyOnDocumentClosingMonitor : IHandles<DocumentClosingEvent> {
        private readonly ICoreCalculationsHierarchyRepository _coreCalculationsHierarchyRepository;
        private readonly IExtensionCalculationHierarchyRepository _extensionCalculationHierarchyRepository;

        public ClearCalculationHierarchyOnDocumentClosingMonitor(
            ICoreCalculationsHierarchyRepository coreCalculationsHierarchyRepository,
            IExtensionCalculationHierarchyRepository extensionCalculationHierarchyRepository) {
            Ensure.That(coreCalculationsHierarchyRepository, nameof(coreCalculationsHierarchyRepository)).IsNotNull();
            Ensure.That(extensionCalculationHierarchyRepository, nameof(extensionCalculationHierarchyRepository)).IsNotNull();

            _coreCalculationsHierarchyRepository = coreCalculationsHierarchyRepository;
            _extensionCalculationHierarchyRepository = extensionCalculationHierarchyRepository;
        }

        /// <summary>
        /// Both repositories are cleared on every close, whatever they hold. The event argument is
        /// not read.
        /// </summary>
        public void Handle(DocumentClosingEvent c) {
            _coreCalculationsHierarchyRepository.Clear();
            _extensionCalculationHierarchyRepository.Clear();
        }
    }
}

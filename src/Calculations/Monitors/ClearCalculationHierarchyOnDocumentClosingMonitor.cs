namespace Calculations.Monitors {
    using Calculations.Contracts;
    using Common.Events;
    using Data.Events;
    using EnsureThat;

    /// <summary>
    /// Handles document closing by emptying the extension calculation hierarchy, so no rules from
    /// the closed document remain for the next one. The core hierarchy belongs to the taxonomy,
    /// which stays cached and is not loaded again when a document on it opens, so it is kept.
    /// </summary>
    internal sealed class ClearCalculationHierarchyOnDocumentClosingMonitor : IHandles<DocumentClosingEvent> {
        private readonly IExtensionCalculationHierarchyRepository _extensionCalculationHierarchyRepository;

        public ClearCalculationHierarchyOnDocumentClosingMonitor(
            IExtensionCalculationHierarchyRepository extensionCalculationHierarchyRepository) {
            Ensure.That(extensionCalculationHierarchyRepository, nameof(extensionCalculationHierarchyRepository)).IsNotNull();

            _extensionCalculationHierarchyRepository = extensionCalculationHierarchyRepository;
        }

        /// <summary>
        /// The extension repository is cleared on every close, whatever it holds. The event
        /// argument is not read.
        /// </summary>
        public void Handle(DocumentClosingEvent @event) {
            _extensionCalculationHierarchyRepository.Clear();
        }
    }
}

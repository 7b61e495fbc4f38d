using Data;

namespace Calculations.Contracts.Services
{
    /// <summary>
    /// Represents an initialization service for document pane with calculation hierarchy.
    /// </summary>
    public interface ICalculationHierarchyPaneInitializationService
    {
        /// <summary>
        /// Initializes document pane with calculation hierarchy for the active document.
        /// Publishes <see cref="CalculationHierarchyConstructedEvent"/> if document has any calculations and the started
        /// initialization is not live preview initialization.
        /// </summary>
        /// <param name="document">The document.</param>
        void Initialize(IRatDocument document);
    }
}

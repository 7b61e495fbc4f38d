using Calculations.Contracts.Models;
using Common.Events;
using EnsureThat;

namespace Calculations.Contracts.Events
{
    public sealed class CalculationHierarchyConstructedEvent : IDomainEvent
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CalculationHierarchyConstructedEvent"/> class.
        /// </summary>
        /// <param name="calculationHierarchy">The calculation hierarchy.</param>
        /// <param name="doesTaxonomyContainCalculations">If set to <c>true</c> then taxonomy contains calculations.</param>
        /// <exception cref="EnsureException">Thrown when <paramref name="calculationHierarchy"/> is <c>null</c>.</exception>
        public CalculationHierarchyConstructedEvent(CalculationHierarchy calculationHierarchy, bool doesTaxonomyContainCalculations)
        {
            // The hierarchy must not be null; the flag is carried unchanged.
            Ensure.That(calculationHierarchy, nameof(calculationHierarchy)).IsNotNull();

            CalculationHierarchy = calculationHierarchy;
            DoesTaxonomyContainCalculations = doesTaxonomyContainCalculations;
        }

        /// <summary>
        /// Gets the calculation hierarchy.
        /// </summary>
        public CalculationHierarchy CalculationHierarchy { get; }

        /// <summary>
        /// Gets a value indicating whether taxonomy contains calculations.
        /// </summary>
        public bool DoesTaxonomyContainCalculations { get; }
    }
}

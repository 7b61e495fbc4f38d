using Calculations.Contracts.Models;
using Common.Events;
using EnsureThat;

namespace Calculations.Contracts.Events
{
    public sealed class SelectCalculationNodeRequestedEvent : IDomainEvent
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SelectCalculationNodeRequestedEvent"/> class.
        /// </summary>
        /// <param name="calculationNode">The calculation node.</param>
        /// <exception cref="EnsureException">Thrown when <paramref name="calculationNode"/> is <c>null</c>.</exception>
        public SelectCalculationNodeRequestedEvent(CalculationNode calculationNode)
        {
            // The node must not be null; it is carried by reference, so later edits to it are
            // visible to handlers.
            Ensure.That(calculationNode, nameof(calculationNode)).IsNotNull();

            CalculationNode = calculationNode;
        }

        /// <summary>
        /// Gets the calculation node.
        /// </summary>
        public CalculationNode CalculationNode { get; }
    }
}

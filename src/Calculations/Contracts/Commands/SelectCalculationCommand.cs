using System;
using Common.ServiceInfrastructure;

namespace Calculations.Contracts.Commands
{
    /// <summary>
    ///     Represents a select calculation command.
    /// </summary>
    /// <seealso cref="ICommand" />
    public sealed class SelectCalculationCommand : ICommand
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="SelectCalculationCommand" /> class.
        /// </summary>
        /// <param name="calculationNodeId">The calculation node identifier.</param>
        public SelectCalculationCommand(Guid calculationNodeId)
        {
            // Any Guid is accepted, including Guid.Empty; nothing checks that a node with this id
            // exists.
            CalculationNodeId = calculationNodeId;
        }

        public Guid CalculationNodeId { get; }
    }
}

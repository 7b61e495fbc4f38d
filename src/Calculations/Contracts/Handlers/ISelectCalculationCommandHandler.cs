using Calculations.Contracts.Commands;
using Common.ServiceInfrastructure;

namespace Calculations.Contracts.Handlers
{
    /// <summary>
    /// Handles <see cref="SelectCalculationCommand" />.
    /// </summary>
    public interface ISelectCalculationCommandHandler : ICommandHandler<SelectCalculationCommand>
    {
    }
}

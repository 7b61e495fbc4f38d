/*
 * Binds the apply-filing-indicator-values command type to ICommandHandler as an internal marker.
 */
using Common.ServiceInfrastructure;
using FixedFormatTables.Contracts.CommandsAndQueries;

namespace FixedFormatTables.Services.Handlers
{
    internal interface IApplyFilingIndicatorValuesCommandHandler : ICommandHandler<ApplyFilingIndicatorValuesCommand>
    {
    }
}

/*
 * Internal marker over IAsyncCommand, taking the apply-filing-indicator-values payload as its
 * parameter.
 */
using Common.Commands;

namespace FixedFormatTables.ViewModels.Commands
{
    internal interface IApplyFilingIndicatorValuesCommand : IAsyncCommand<ApplyFilingIndicatorValuesCommandPayload>
    {
    }
}

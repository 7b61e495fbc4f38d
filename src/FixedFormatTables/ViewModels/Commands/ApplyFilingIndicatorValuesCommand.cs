/*
 * Wraps the apply operation as a UI command. The dialog's payload is turned into the contracts
 * command and handed to the filing indicators service.
 */
using Common.Commands;
using Common.ServiceInfrastructure;
using EnsureThat;
using FixedFormatTables.Contracts;
using FixedFormatTables.Contracts.CommandsAndQueries;

namespace FixedFormatTables.ViewModels.Commands
{
    internal sealed class ApplyFilingIndicatorValuesCommand : AsyncRelayCommand<ApplyFilingIndicatorValuesCommandPayload>,
                                                              IApplyFilingIndicatorValuesCommand
    {
        private readonly IFilingIndicatorsService _filingIndicatorsService;

        public ApplyFilingIndicatorValuesCommand(IFilingIndicatorsService filingIndicatorsService)
        {
            Ensure.That(filingIndicatorsService, nameof(filingIndicatorsService)).IsNotNull();
            _filingIndicatorsService = filingIndicatorsService;
            // Registers the handler as the action the AsyncRelayCommand base runs on execute.
            InitializeDelegates(DoApplyFilingIndicatorValues);
        }

        private void DoApplyFilingIndicatorValues(ApplyFilingIndicatorValuesCommandPayload payload)
        {
            // The type is fully qualified because this class has the same name. Unqualified, the
            // name would resolve to this class.
            _filingIndicatorsService.Execute(new Contracts.CommandsAndQueries.ApplyFilingIndicatorValuesCommand(payload.DocumentId, payload.PositiveFilingIndicatorsIds, payload.NegativeFilingIndicatorsIds));
        }
    }
}

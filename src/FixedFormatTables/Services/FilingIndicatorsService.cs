/*
 * Gives one entry point for the filing indicator operations. Each Execute overload is picked at
 * compile time by the type of its argument and forwards to one of three injected handlers,
 * returning that handler's result unchanged. Two overloads read data: the list of indicators, and
 * the entity and period of a document. The third applies indicator values. The service holds no
 * state beyond the handler references, so calls can come in any order.
 */
using System.Collections.Generic;
using Data;
using EnsureThat;
using FixedFormatTables.Contracts;
using FixedFormatTables.Contracts.CommandsAndQueries;
using FixedFormatTables.Services.Handlers;

namespace FixedFormatTables.Services
{
    internal sealed class FilingIndicatorsService : IFilingIndicatorsService
    {
        private readonly IGetAllFilingIndicatorsQueryHandler _getAllFilingIndicatorsQueryHandler;
        private readonly IApplyFilingIndicatorValuesCommandHandler _applyFilingIndicatorValuesCommandHandler;
        private readonly IGetFilingIndicatorsEntityAndPeriodQueryHandler _getFilingIndicatorsEntityAndPeriodQueryHandler;

        /// <summary>
        /// All three handlers are required. A null one throws here rather than on the first Execute
        /// call.
        /// </summary>
        public FilingIndicatorsService(IGetAllFilingIndicatorsQueryHandler getAllFilingIndicatorsQueryHandler,
                                       IApplyFilingIndicatorValuesCommandHandler applyFilingIndicatorValuesCommandHandler,
                                       IGetFilingIndicatorsEntityAndPeriodQueryHandler getFilingIndicatorsEntityAndPeriodQueryHandler)
        {
            Ensure.That(getAllFilingIndicatorsQueryHandler, nameof(getAllFilingIndicatorsQueryHandler)).IsNotNull();
            Ensure.That(applyFilingIndicatorValuesCommandHandler, nameof(applyFilingIndicatorValuesCommandHandler)).IsNotNull();
            Ensure.That(getFilingIndicatorsEntityAndPeriodQueryHandler, nameof(getFilingIndicatorsEntityAndPeriodQueryHandler)).IsNotNull();
            _getAllFilingIndicatorsQueryHandler = getAllFilingIndicatorsQueryHandler;
            _applyFilingIndicatorValuesCommandHandler = applyFilingIndicatorValuesCommandHandler;
            _getFilingIndicatorsEntityAndPeriodQueryHandler = getFilingIndicatorsEntityAndPeriodQueryHandler;
        }

        public IReadOnlyCollection<IFilingIndicator> Execute(GetAllFilingIndicatorsQuery query)
        {
            return _getAllFilingIndicatorsQueryHandler.Execute(query);
        }

        public (XbrlEntity, XbrlPeriod) Execute(GetFilingIndicatorsEntityAndPeriodQuery query)
        {
            return _getFilingIndicatorsEntityAndPeriodQueryHandler.Execute(query);
        }

        /// <summary>
        /// Returns nothing. Any checking of the command is left to the handler.
        /// </summary>
        public void Execute(ApplyFilingIndicatorValuesCommand command)
        {
            _applyFilingIndicatorValuesCommandHandler.Execute(command);
        }
    }
}

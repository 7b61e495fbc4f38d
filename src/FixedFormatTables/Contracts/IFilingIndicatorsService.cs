/*
 * Declares one service with three Execute overloads, chosen by the query or command type passed:
 * the two queries return results, the apply command returns nothing.
 */
using System.Collections.Generic;
using Data;
using FixedFormatTables.Contracts.CommandsAndQueries;

namespace FixedFormatTables.Contracts
{
    /// <summary>
    /// Reads and applies a document's filing indicators.
    /// </summary>
    public interface IFilingIndicatorsService
    {
        IReadOnlyCollection<IFilingIndicator> Execute(GetAllFilingIndicatorsQuery query);

        (XbrlEntity, XbrlPeriod) Execute(GetFilingIndicatorsEntityAndPeriodQuery query);

        void Execute(ApplyFilingIndicatorValuesCommand command);
    }
}

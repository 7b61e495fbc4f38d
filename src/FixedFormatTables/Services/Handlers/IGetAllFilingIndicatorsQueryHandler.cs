/*
 * Internal marker setting the all-filing-indicators query handler's result to a read-only
 * collection of IFilingIndicator.
 */
using System.Collections.Generic;
using Common.ServiceInfrastructure;
using FixedFormatTables.Contracts;
using FixedFormatTables.Contracts.CommandsAndQueries;

namespace FixedFormatTables.Services.Handlers
{
    internal interface IGetAllFilingIndicatorsQueryHandler : IQueryHandler<GetAllFilingIndicatorsQuery, IReadOnlyCollection<IFilingIndicator>>
    {
    }
}

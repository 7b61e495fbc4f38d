/*
 * Internal marker for the handler whose query result is a named (entity, period) tuple.
 */
using Common.ServiceInfrastructure;
using Data;
using FixedFormatTables.Contracts.CommandsAndQueries;

namespace FixedFormatTables.Services.Handlers
{
    internal interface IGetFilingIndicatorsEntityAndPeriodQueryHandler : IQueryHandler<GetFilingIndicatorsEntityAndPeriodQuery, (XbrlEntity entity, XbrlPeriod period)>
    {
    }
}

/*
 * A query handler contract that answers an IsSegmentContentAllowedToBeEditedInReportQuery with
 * true or false.
 */
using Common.ServiceInfrastructure;
using DocumentSegments.Contracts.CommandsAndQueries;

namespace DocumentSegments.Services.Hierarchy.Handlers
{
    internal interface IIsSegmentContentAllowedToBeEditedInReportsQueryHandler : IQueryHandler<IsSegmentContentAllowedToBeEditedInReportQuery, bool>
    {
    }
}

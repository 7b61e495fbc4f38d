/*
 * A distinct handler contract for AddNewRootSegmentWithoutContentCommand, the command type the
 * public service contract also takes.
 */
using Common.ServiceInfrastructure;
using DocumentSegments.Contracts.CommandsAndQueries;

namespace DocumentSegments.Services.Hierarchy.Handlers
{
    internal interface IAddNewRootSegmentWithoutContentCommandHandler : ICommandHandler<AddNewRootSegmentWithoutContentCommand>
    {
    }
}

/*
 * A handler contract for ChangeRootNameCommand, a command from this part's own command namespace.
 */
using Common.ServiceInfrastructure;
using DocumentSegments.Services.Hierarchy.CommandsAndQueries;

namespace DocumentSegments.Services.Hierarchy.Handlers
{
    internal interface IChangeRootNameCommandHandler : ICommandHandler<ChangeRootNameCommand>
    {
    }
}

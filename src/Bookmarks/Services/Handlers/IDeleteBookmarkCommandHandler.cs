/*
 * Internal handler contract for DeleteBookmarkCommand that adds nothing to ICommandHandler.
 */
using Bookmarks.Services.CommandsAndQueries;
using Common.ServiceInfrastructure;

namespace Bookmarks.Services.Handlers
{
    internal interface IDeleteBookmarkCommandHandler : ICommandHandler<DeleteBookmarkCommand>
    {
    }
}

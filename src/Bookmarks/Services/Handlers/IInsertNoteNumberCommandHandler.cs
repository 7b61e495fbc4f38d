/*
 * Internal handler contract for InsertNoteNumberCommand that adds nothing to ICommandHandler.
 */
using Bookmarks.Services.CommandsAndQueries;
using Common.ServiceInfrastructure;

namespace Bookmarks.Services.Handlers
{
    internal interface IInsertNoteNumberCommandHandler : ICommandHandler<InsertNoteNumberCommand>
    {
    }
}

/*
 * Internal handler contract for RemoveOrphanedBookmarkReferencesCommand, a type taken from
 * Bookmarks.Contracts.
 */
using Bookmarks.Contracts;
using Common.ServiceInfrastructure;

namespace Bookmarks.Services.Handlers
{
    internal interface IRemoveOrphanedBookmarkReferencesCommandHandler : ICommandHandler<RemoveOrphanedBookmarkReferencesCommand>
    {
    }
}

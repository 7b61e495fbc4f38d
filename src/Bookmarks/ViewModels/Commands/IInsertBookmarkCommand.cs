/*
 * Internal command contract typed by InsertBookmarkCommandPayload, with no members of its own.
 */
using Common.Commands;

namespace Bookmarks.ViewModels.Commands
{
    internal interface IInsertBookmarkCommand : IAsyncCommand<InsertBookmarkCommandPayload>
    {
    }
}

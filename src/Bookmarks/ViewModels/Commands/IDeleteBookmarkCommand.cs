/*
 * Internal command contract typed by DeleteBookmarkCommandPayload, with no members of its own.
 */
using Common.Commands;

namespace Bookmarks.ViewModels.Commands
{
    internal interface IDeleteBookmarkCommand : IAsyncCommand<DeleteBookmarkCommandPayload>
    {
    }
}

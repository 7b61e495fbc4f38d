/*
 * Adds no members to IAsyncCommand; its whole content is a distinct type name.
 */
using Common.Commands;

namespace Bookmarks.Contracts
{
    public interface IShowManageBookmarksDialogCommand : IAsyncCommand
    {
    }
}

/*
 * Adds no members to IAsyncCommand<bool>; its whole content is a distinct type name.
 */
using Common.Commands;

namespace Bookmarks.Contracts
{
    public interface IInsertCrossReferenceCommand : IAsyncCommand<bool>
    {
    }
}

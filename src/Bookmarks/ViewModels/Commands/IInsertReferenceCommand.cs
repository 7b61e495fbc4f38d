/*
 * Internal command contract typed by InsertReferenceCommandPayload, with no members of its own.
 */
using Common.Commands;

namespace Bookmarks.ViewModels.Commands
{
    internal interface IInsertReferenceCommand : IAsyncCommand<InsertReferenceCommandPayload>
    {
    }
}

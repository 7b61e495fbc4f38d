/*
 * Command whose only data is the target document's id, which it passes to DocumentCommandBase.
 */
using System;
using Common;

namespace Bookmarks.Contracts
{
    public sealed class RemoveOrphanedBookmarkReferencesCommand : DocumentCommandBase
    {
        public RemoveOrphanedBookmarkReferencesCommand(Guid documentId)
            : base(documentId)
        {
        }
    }
}

/*
 * Query holding only a document id, answered by GetAllReferencesQueryHandler.
 */
using System;
using Common;

namespace Bookmarks.Services.CommandsAndQueries
{
    internal sealed class GetAllReferencesQuery : DocumentQueryBase
    {
        public GetAllReferencesQuery(Guid documentId)
            : base(documentId)
        {
        }
    }
}

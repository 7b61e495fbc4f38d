/*
 * Query for a document's hierarchy root; it carries only the document id.
 */
using System;
using Common;

namespace DocumentSegments.Services.Hierarchy.CommandsAndQueries
{
    internal sealed class GetRootQuery : DocumentQueryBase
    {
        public GetRootQuery(Guid documentId)
            : base(documentId)
        {
        }
    }
}

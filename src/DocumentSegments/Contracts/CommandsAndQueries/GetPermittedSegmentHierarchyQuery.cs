/*
 * Query holding only a document id, stored by DocumentQueryBase, with no parameters of its own.
 */
using System;

using Common;

namespace DocumentSegments.Contracts.CommandsAndQueries
{
    public sealed class GetPermittedSegmentHierarchyQuery : DocumentQueryBase
    {
        public GetPermittedSegmentHierarchyQuery(Guid documentId) : base(documentId)
        {
        }
    }
}

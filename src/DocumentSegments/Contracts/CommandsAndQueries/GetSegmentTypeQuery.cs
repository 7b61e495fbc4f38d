/*
 * Immutable query pairing a document id, held by DocumentQueryBase, with one segment id exposed
 * through a getter-only property.
 */
using System;

using Common;

namespace DocumentSegments.Contracts.CommandsAndQueries
{
    public sealed class GetSegmentTypeQuery : DocumentQueryBase
    {
        public GetSegmentTypeQuery(Guid documentId, Guid segmentId) : base(documentId)
        {
            SegmentId = segmentId;
        }

        public Guid SegmentId { get; }
    }
}

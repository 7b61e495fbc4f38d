/*
 * Query for checking a proposed item name under a parent. SegmentItemId is nullable, so the query
 * can be built without naming an existing item.
 */
using System;
using Common;

namespace DocumentSegments.Services.Hierarchy.CommandsAndQueries
{
    internal sealed class CheckSegmentItemNameQuery : DocumentQueryBase
    {
        public CheckSegmentItemNameQuery(Guid documentId)
            : base(documentId)
        {
        }

        public Guid ParentId { get; set; }

        public Guid? SegmentItemId { get; set; }

        public string SegmentItemName { get; set; }
    }
}

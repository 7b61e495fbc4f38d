/*
 * Query asking for a default name for a new item under ParentId. SuggestDefaultNameQueryHandler
 * reads that parent's children and picks the base name by SegmentItemType, accepting only Segment
 * and Folder.
 */
using System;
using Common;
using Data.DocumentSegments;

namespace DocumentSegments.Services.Hierarchy.CommandsAndQueries
{
    internal sealed class SuggestDefaultNameQuery : DocumentQueryBase
    {
        public SuggestDefaultNameQuery(
            Guid documentId,
            Guid parentId,
            SegmentItemType segmentItemType)
            : base(documentId)
        {
            ParentId = parentId;
            SegmentItemType = segmentItemType;
        }

        public Guid ParentId { get; }

        public SegmentItemType SegmentItemType { get; }
    }
}

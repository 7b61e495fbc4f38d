/*
 * Stores segment content keyed by segment Guid, in either the Telerik or the DevExpress document
 * model, and holds the segment hierarchy that orders those segments.
 */
using Data.DocumentSegments;
using DevExpress.XtraRichEdit.API.Native;
using System;
using System.Collections.Generic;
using Telerik.Windows.Documents.Model;

namespace Data.Interfaces
{
    public interface IDocumentSegmentsRepository
    {
        /// <summary>
        /// The segment's hierarchy
        /// </summary>
        IRaSegmentHierarchy SegmentHierarchy { get; set; }

        /// <summary>
        /// Gets all the segments in this document
        /// </summary>
        IReadOnlyCollection<IRaSegmentContent> GetAllSegments();

        /// <summary>
        /// These two read single-segment content, one for each document model.
        /// </summary>
        RadDocument GetSingleSegmentContent();

        Document GetSingleSegmentContentNew();

        void Add(IRaSegmentContent segmentContent);

        /// <summary>
        /// The Guid overloads of Add differ only in which document model they take.
        /// </summary>
        void Add(Guid segmentId, RadDocument segmentContent);

        void Add(Guid segmentId, Document segmentContent);

        void AddRange(IEnumerable<IRaSegmentContent> segments);

        void Remove(Guid segmentId);

        IRaSegmentContent Find(Guid segmentId);

        /// <summary>
        /// Lookup by Guid that reports a miss through its bool result, where Find returns the
        /// content.
        /// </summary>
        bool TryFind(Guid segmentId, out IRaSegmentContent segmentContent);

        void Clear();
    }
}

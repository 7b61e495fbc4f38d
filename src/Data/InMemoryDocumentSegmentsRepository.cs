/*
 * Keeps document segments in an insertion-ordered list next to a segment hierarchy, and lets
 * callers add, look up, remove and clear segments by their Guid. Each lookup scans the list and
 * takes the first segment whose id matches, and Find and Remove throw when none does. Clear
 * empties the list and replaces the hierarchy with a new one under a freshly generated root id,
 * the same state that construction produces.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Extensions;
using Data.DocumentSegments;
using Data.Interfaces;
using DevExpress.XtraRichEdit.API.Native;
using EnsureThat;
using Telerik.Windows.Documents.Model;
using Ensure = EnsureThat.Ensure;

namespace Data
{
    /// <summary>
    /// Represents a simple container for DocumentSegment interface.
    /// It simply stores DocumentSegments in-memory (just a collection/List).
    /// </summary>
    internal sealed class InMemoryDocumentSegmentsRepository : IDocumentSegmentsRepository
    {
        /// <summary>
        /// Stores all the document's segments.
        /// </summary>
        private readonly List<IRaSegmentContent> _documentSegments = new List<IRaSegmentContent>();
        /// <summary>
        /// Each repository starts with its own hierarchy whose root id is a new Guid, and Clear
        /// rebuilds it the same way.
        /// </summary>
        private IRaSegmentHierarchy _segmentHierarchy = new RaSegmentHierarchy(new RaSegmentHierarchyRoot(Guid.NewGuid()));

        public IRaSegmentHierarchy SegmentHierarchy
        {
            get => _segmentHierarchy;
            // A null value is rejected, so the getter never returns null.
            set => _segmentHierarchy = value ?? throw new ArgumentNullException("Value cannot be null");
        }

        public IReadOnlyCollection<IRaSegmentContent> GetAllSegments()
        {
            return _documentSegments.ToReadOnly();
        }

        /// <summary>
        /// Throws unless exactly one segment is stored. With zero or two segments, there is no
        /// single content to return.
        /// </summary>
        public RadDocument GetSingleSegmentContent()
        {
            if (_documentSegments.Count != 1)
                throw new InvalidOperationException("The actual number of segments isn't one.");

            return _documentSegments.First().Content;
        }

        /// <summary>
        /// Same single-segment rule as GetSingleSegmentContent, but it returns the DevExpress
        /// document held in NewContent.
        /// </summary>
        public Document GetSingleSegmentContentNew()
        {
            if (_documentSegments.Count != 1)
                throw new InvalidOperationException("The actual number of segments isn't one.");

            return _documentSegments.First().NewContent;
        }

        /// <summary>
        /// None of the Add overloads checks for an existing segment id, so duplicates can be
        /// stored; TryFind then returns only the earliest one.
        /// </summary>
        public void Add(IRaSegmentContent segmentContent)
        {
            Ensure.That(segmentContent, nameof(segmentContent)).IsNotNull();

            _documentSegments.Add(segmentContent);
        }

        public void Add(Guid segmentId, RadDocument segmentContent)
        {
            Ensure.That(segmentContent, nameof(segmentContent)).IsNotNull();

            _documentSegments.Add(new RaSegmentContent(segmentId, segmentContent));
        }

        public void Add(Guid segmentId, Document segmentContent)
        {
            Ensure.That(segmentContent, nameof(segmentContent)).IsNotNull();

            _documentSegments.Add(new RaSegmentContent(segmentId, segmentContent));
        }

        public void AddRange(IEnumerable<IRaSegmentContent> segmentContents)
        {
            Ensure.That(segmentContents, nameof(segmentContents)).IsNotNull();

            _documentSegments.AddRange(segmentContents);
        }

        /// <summary>
        /// Goes through Find, so an unknown id throws InvalidOperationException instead of being
        /// ignored.
        /// </summary>
        public void Remove(Guid segmentId)
        {
            var segmentContent = Find(segmentId);
            _documentSegments.Remove(segmentContent);
        }

        public IRaSegmentContent Find(Guid segmentId)
        {
            if (!TryFind(segmentId, out var segment))
                throw new InvalidOperationException($"Segment content was not found for segment: {segmentId}");

            return segment;
        }

        public bool TryFind(Guid segmentId, out IRaSegmentContent segmentContent)
        {
            // Linear scan in insertion order. With a duplicated id, the first-added segment wins.
            segmentContent = _documentSegments.FirstOrDefault(s => s.SegmentId == segmentId);
            return segmentContent != null;
        }

        public void Clear()
        {
            _documentSegments.Clear();
            _segmentHierarchy = new RaSegmentHierarchy(new RaSegmentHierarchyRoot(Guid.NewGuid()));
        }
    }
}

/*
 * Builds a flat list of every bookmark in a document, segment by segment, as Reference objects.
 * Execute loads the document from the repository and walks its segments in the order
 * GetAllSegments yields them. For each segment it asks the hierarchy service for the full name,
 * sorts the segment's bookmarks by layout position and maps each one. SegmentPosition and
 * BookmarkPosition are zero-based, and BookmarkPosition restarts at zero in each segment.
 * Bookmarks whose names start with the note prefix become Note references, with Name converted
 * back by NoteNameHelper.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bookmarks.Contracts;
using Bookmarks.Models;
using Bookmarks.Services.CommandsAndQueries;
using Common;
using Common.Helpers;
using Common.ServiceInfrastructure;
using Data;
using Data.DocumentSegments;
using Data.Interfaces;
using DocumentSegments.Contracts;
using DocumentSegments.Contracts.CommandsAndQueries;
using EnsureThat;
using Telerik.Windows.Documents;
using Telerik.Windows.Documents.Model;
using static Telerik.Windows.Documents.Model.BookmarkRangeStart;

namespace Bookmarks.Services.Handlers
{
    internal sealed class GetAllReferencesQueryHandler : IGetAllReferencesQueryHandler
    {
        private readonly IRatDocumentsRepository _documentsRepository;
        private readonly IRaSegmentHierarchyService _segmentHierarchyService;

        public GetAllReferencesQueryHandler(IRatDocumentsRepository documentsRepository,
            IRaSegmentHierarchyService segmentHierarchyService)
        {
            Ensure.That(documentsRepository, nameof(documentsRepository)).IsNotNull();
            Ensure.That(segmentHierarchyService, nameof(segmentHierarchyService)).IsNotNull();

            _documentsRepository = documentsRepository;
            _segmentHierarchyService = segmentHierarchyService;
        }

        public IReadOnlyCollection<IReference> Execute(GetAllReferencesQuery query)
        {
            Ensure.That(query, nameof(query)).IsNotNull();

            var document = FindDocument(query);
            var references = new List<IReference>();
            // The projection runs lazily as the loop advances, so GetSegmentName makes one
            // hierarchy-service call per segment, including segments that hold no bookmarks.
            foreach (var segmentInfo in GetSegments(document)
                .Select((s, i) =>
                    new
                    {
                        s.SegmentId, Content = s.Content, SegmentIndex = i,
                        SegmentName = GetSegmentName(document.Id, s.SegmentId)
                    }))
            {
                var bookmarks = GetBookmarks(segmentInfo.Content);
                // bookmarkIndex comes from this Select over the sorted sequence, so it reflects
                // layout order. For example, the third bookmark in the second segment gets
                // BookmarkPosition 2 and SegmentPosition 1.
                references.AddRange(bookmarks.Select((bookmark, bookmarkIndex) => GetReference(bookmark, bookmarkIndex,
                    segmentInfo.SegmentId, segmentInfo.SegmentName, segmentInfo.SegmentIndex)));
            }
            
            return references;
        }
        
        private IRatDocument FindDocument(DocumentQueryBase query)
        {
            return _documentsRepository.Find(query.DocumentId);
        }

        private IEnumerable<IRaSegmentContent> GetSegments(IDocumentSegmentsContainer segmentsContainer)
        {
            return segmentsContainer.DocumentSegments.GetAllSegments();
        }

        private string GetSegmentName(Guid documentId, Guid segmentId)
        {
            return _segmentHierarchyService.Execute(new GetSegmentItemFullNameQuery(documentId, segmentId));
        }

        private IReference GetReference(BookmarkRangeStart bookmark, int bookmarkIndex, Guid segmentId,
            string segmentName, int segmentIndex)
        {
            // OriginalName always keeps the stored bookmark name, prefix included. Only note names
            // are converted for Name.
            var isNoteReference = bookmark.Name.StartsWith(NoteNameHelper.NotePrefix);
            return new Reference
            {
                Id = bookmark.AnnotationID.ToGuid(),
                Name = isNoteReference ? NoteNameHelper.FromAnnotationRangeName(bookmark.Name) : bookmark.Name,
                OriginalName = bookmark.Name,
                Type = isNoteReference ? ReferenceType.Note : ReferenceType.Bookmark,
                IsHidden = bookmark.Name.StartsWith(HiddenPrefix),
                BookmarkPosition = bookmarkIndex,
                SegmentPosition = segmentIndex,
                SegmentName = segmentName,
                SegmentId = segmentId
            };
        }

        private IEnumerable<BookmarkRangeStart> GetBookmarks(RadDocument content)
        {
            // Sorts by the hierarchical index of each bookmark's first layout box rather than
            // keeping the order GetAllBookmarks returns.
            return content.GetAllBookmarks().OrderBy(b => HierarchicalIndex.GetHierarchicalIndexByBox(b.FirstLayoutBox));
        }
    }
}

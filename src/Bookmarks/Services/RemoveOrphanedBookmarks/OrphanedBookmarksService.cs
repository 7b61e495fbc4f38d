/*
 * Finds reference fields whose bookmark name is absent from a given set of existing names.
 * GetAllOrphanedBookmarkNames scans every segment of the current document and returns the orphaned
 * names. GetOrphanedBookmarkFieldsFromSegment returns the field starts for one segment so they can
 * be deleted. Both share the same filtering through GetReferenceFields and
 * IsOrphanedBookmarkField.
 */
using EnsureThat;
using Common.Extensions;
using Services.Contracts.CurrentDocument;
using System;
using System.Collections.Generic;
using System.Linq;
using Telerik.Windows.Documents.Model;

namespace Bookmarks.Services.RemoveOrphanedBookmarks
{
    internal sealed class OrphanedBookmarksService : IOrphanedBookmarksService
    {
        private readonly ICurrentDocumentService _currentDocumentService;

        public OrphanedBookmarksService(
            ICurrentDocumentService currentDocumentService)
        {
            Ensure.That(currentDocumentService, nameof(currentDocumentService)).IsNotNull();
            _currentDocumentService = currentDocumentService;
        }

        public IReadOnlyCollection<string> GetAllOrphanedBookmarkNames(IEnumerable<string> allBookmarkNames)
        {
            // One name is returned per orphaned field, not per bookmark. With bookmarks A and B
            // and reference fields to A, C and C, the result is C, C.
            var bookmarkNames = new HashSet<string>(allBookmarkNames);
            return GetSegments()
                .SelectMany(s => GetOrphanedBookmarkReferenceFieldsFromSegment(bookmarkNames, s).Select(rf => rf.BookmarkName))
                .ToReadOnly();
        }

        public IReadOnlyCollection<FieldRangeStart> GetOrphanedBookmarkFieldsFromSegment(
            ISet<string> allBookmarkNames,
            Data.DocumentSegments.IRaSegmentContent segment)
        {
            var allFields = segment.Content.EnumerateChildrenOfType<FieldRangeStart>();
            return GetReferenceFields(allFields)
                .Where(f => IsOrphanedBookmarkField(allBookmarkNames, f.Value))
                .Select(fl => fl.Key)
                .ToReadOnly();
        }

        private IEnumerable<Data.DocumentSegments.IRaSegmentContent> GetSegments()
        {
            return _currentDocumentService.CurrentDocument.DocumentSegments.GetAllSegments();
        }

        private IEnumerable<ReferenceField> GetOrphanedBookmarkReferenceFieldsFromSegment(
            ISet<string> bookmarkNames,
            Data.DocumentSegments.IRaSegmentContent segment)
        {
            var allFields = segment.Content.EnumerateChildrenOfType<FieldRangeStart>();
            return GetReferenceFields(allFields)
                .Where(f => IsOrphanedBookmarkField(bookmarkNames, f.Value))
                .Select(fl => fl.Value);
        }

        /// <summary>
        /// Keeps only fields that are reference fields and maps each field start to its reference
        /// field, so callers can filter on the bookmark name yet still return the start to delete.
        /// </summary>
        private IDictionary<FieldRangeStart, ReferenceField> GetReferenceFields(IEnumerable<FieldRangeStart> fields)
        {
            return fields
                .Where(f => f.Field as ReferenceField != null)
                .ToDictionary(
                    fl => fl,
                    fl => fl.Field as ReferenceField);
        }

        /// <summary>
        /// Matching uses the set's comparer. Both sets built in this code use the default comparer,
        /// so names that differ only in case count as different.
        /// </summary>
        private bool IsOrphanedBookmarkField(ISet<string> allBookmarkNames, ReferenceField referenceField)
        {
            return !allBookmarkNames.Contains(referenceField.BookmarkName);
        }
    }
}

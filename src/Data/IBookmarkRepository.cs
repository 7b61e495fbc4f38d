/*
 * Bookmark names grouped under segment Guids, with lookups by name or by segment, additions one at
 * a time or in bulk, and syncing against a DevExpress rich-edit Document.
 */
using System;
using System.Collections.Generic;
using DevExpress.XtraRichEdit.API.Native;

namespace Data
{
    public interface IBookmarkRepository
    {
        ISet<string> GetAllBookmarks();
        IDictionary<Guid, ISet<string>> GetAllBookmarksBySegmentId();
        bool Contains(string bookmarkName);

        bool TryGetValue(Guid segmentId, out ISet<string> bookmarkNames);

        void Add(string bookmarkName, Guid segmentId);

        /// <summary>
        /// The three AddRange overloads take a segment-keyed dictionary, a sequence of key-value
        /// pairs, or many names for one segment.
        /// </summary>
        void AddRange(IDictionary<Guid, ISet<string>> range);
        void AddRange(IEnumerable<KeyValuePair<Guid, IEnumerable<string>>> range);
        void AddRange(IEnumerable<string> bookmarkNames, Guid segmentId);

        void RemoveSegment(Guid segmentId);

        Guid GetAssociatedSegmentId(string bookmarkName);
        void Remove(string bookmarkName, Guid segmentId);

        void SynchronizeWithSegmentContent(Document document,
            IReadOnlyCollection<(Bookmark Bookmark, string Name)> allDocumentBookmarksWithNames, Guid segmentId);
    }
}

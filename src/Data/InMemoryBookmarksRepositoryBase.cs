/*
 * Keeps case-insensitive sets of bookmark names per segment id and reconciles them with the
 * bookmarks found in a rich edit document. Subclasses choose which names take part through
 * IsBookmarkSuitableForSynchronization. SynchronizeWithSegmentContent filters the document's names
 * and hands them to SynchronizeImplicitBookmarksChanges. That step drops names gone from the
 * segment, deletes document bookmarks whose names another segment already owns, registers new
 * names, and finally removes the segment if its set is empty. Subclasses share the dictionary and
 * layer their own bookkeeping over the virtual Add, Remove and RemoveSegment.
 */
using Common.Extensions;
using DevExpress.XtraRichEdit.API.Native;
using SuccincT.Options;
using System.Collections.Generic;
using System.Linq;
using Common.Enums;
using System;
using Common.DevExpressExtensions;
using Document = DevExpress.XtraRichEdit.API.Native.Document;

namespace Data
{
    /// <summary>
    /// Base in-memory implementation of the IBookmarkRepository, that keeps bookmark names by segment.
    /// </summary>
    internal abstract class InMemoryBookmarksRepositoryBase : IBookmarkRepository
    {
        #region Properties

        /// <summary>
        /// Sets created here and by AddRange(names, id) use OrdinalIgnoreCase; sets passed whole
        /// through AddRange(IDictionary) keep their own comparer.
        /// </summary>
        protected IDictionary<Guid, ISet<string>> BookmarkNamesBySegmentId { get; } =
            new Dictionary<Guid, ISet<string>>();

        #endregion

        #region IBookmarkRepository Members

        public ISet<string> GetAllBookmarks()
        {
            // A name held by several segments appears once; ResolveBookmarksDuplicates mutates the
            // set returned here.
            return BookmarkNamesBySegmentId.Values.SelectMany(v => v).ToHashSet(StringComparer.OrdinalIgnoreCase);
        }

        public IDictionary<Guid, ISet<string>> GetAllBookmarksBySegmentId()
        {
            // Returns the live dictionary, so caller changes act on the repository directly.
            return BookmarkNamesBySegmentId;
        }

        public bool Contains(string bookmarkName)
        {
            return BookmarkNamesBySegmentId.Values.Any(v => v.Contains(bookmarkName));
        }

        /// <summary>
        /// On a miss bookmarkNames is null and the result is false.
        /// </summary>
        public bool TryGetValue(Guid segmentId, out ISet<string> bookmarkNames)
        {
            return BookmarkNamesBySegmentId.TryGetValue(segmentId, out bookmarkNames);
        }

        public virtual void Add(string bookmarkName, Guid segmentId)
        {
            if (!BookmarkNamesBySegmentId.TryGetValue(segmentId, out var bookmarkNames))
            {
                // The assignment inside the call also sets the local, so the next line adds into
                // the newly registered set.
                BookmarkNamesBySegmentId.Add(segmentId, bookmarkNames = new HashSet<string>(StringComparer.OrdinalIgnoreCase));
            }
            bookmarkNames.Add(bookmarkName);
        }

        public virtual void AddRange(IDictionary<Guid, ISet<string>> range)
        {
            BookmarkNamesBySegmentId.AddRange(range);
        }

        public virtual void AddRange(IEnumerable<KeyValuePair<Guid, IEnumerable<string>>> range)
        {
            foreach (var (key, value) in range)
            {
                // Calls the virtual AddRange(names, id), so a repeated key throws part-way, with
                // earlier entries already added.
                AddRange(value, key);
            }
        }

        public virtual void AddRange(IEnumerable<string> bookmarkNames, Guid segmentId)
        {
            // Dictionary.Add throws ArgumentException if the segment is already registered;
            // duplicate names differing only in case collapse into one.
            BookmarkNamesBySegmentId.Add(segmentId, bookmarkNames.ToHashSet(StringComparer.OrdinalIgnoreCase));
        }

        public virtual void RemoveSegment(Guid segmentId)
        {
            BookmarkNamesBySegmentId.Remove(segmentId);
        }

        public Guid GetAssociatedSegmentId(string bookmarkName)
        {
            // First throws InvalidOperationException when no segment holds the name; if several
            // do, whichever key enumerates first is returned.
            return BookmarkNamesBySegmentId.Keys.First(k => BookmarkNamesBySegmentId[k].Contains(bookmarkName));
        }

        public virtual void Remove(string bookmarkName, Guid segmentId)
        {
            if (!BookmarkNamesBySegmentId.TryGetValue(segmentId, out var bookmarkNames))
            {
                return;
            }
            // An emptied set is left in place; it is dropped only by
            // SynchronizeImplicitBookmarksChanges or RemoveSegment.
            bookmarkNames.Remove(bookmarkName);
        }

        public virtual void SynchronizeWithSegmentContent(Document document,
            IReadOnlyCollection<(Bookmark, string)> allDocumentBookmarksWithNames, Guid segmentId)
        {
            // Builds a fresh set of accepted names, which the synchronization steps below mutate.
            var segmentContentBookmarkNames = allDocumentBookmarksWithNames.Select(x => x.Item2)
                .Where(IsBookmarkSuitableForSynchronization).ToHashSet(StringComparer.OrdinalIgnoreCase);
            SynchronizeImplicitBookmarksChanges(document, segmentContentBookmarkNames, segmentId);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Determines whether specified bookmark should be taken into account on synchronize document with bookmarks repository.
        /// </summary>
        protected abstract bool IsBookmarkSuitableForSynchronization(string bookmarkName);

        protected void SynchronizeImplicitBookmarksChanges(Document document, ISet<string> segmentContentBookmarkNames, Guid segmentId)
        {
            // Stale names are removed first so they do not count as this segment's own when
            // duplicates are computed.
            SynchronizeImplicitlyDeletedBookmarks(segmentContentBookmarkNames, segmentId);
            // Duplicates must be removed from the content set before the add step; otherwise a
            // name owned by another segment would be registered in two segments.
            ResolveBookmarksDuplicates(document, segmentContentBookmarkNames, segmentId);
            SynchronizeImplicitlyAddedBookmarks(segmentContentBookmarkNames, segmentId);
            if (!BookmarkNamesBySegmentId.TryGetValue(segmentId, out var bookmarkNames))
            {
                return;
            }
            // A segment whose names were all deleted and none added is dropped rather than kept as
            // an empty set.
            if (bookmarkNames.Count == 0)
            {
                RemoveSegment(segmentId);
            }
        }

        private void SynchronizeImplicitlyDeletedBookmarks(ISet<string> segmentContentBookmarkNames, Guid segmentId)
        {
            if (!BookmarkNamesBySegmentId.TryGetValue(segmentId, out var bookmarks))
            {
                return;
            }
            // ToList snapshots the names because Remove changes the set being enumerated.
            foreach (var bn in bookmarks.Where(bn => !segmentContentBookmarkNames.Contains(bn)).ToList())
            {
                Remove(bn, segmentId);
            }
        }

        private void ResolveBookmarksDuplicates(Document document, ISet<string> segmentContentBookmarkNames, Guid segmentId)
        {
            if (!BookmarkNamesBySegmentId.TryGetValue(segmentId, out var segmentBookmarkNames))
            {
                // Registers an empty set when needed so the set arithmetic below has one; it is
                // dropped at the end if it stays empty.
                BookmarkNamesBySegmentId.Add(segmentId, segmentBookmarkNames = new HashSet<string>(StringComparer.OrdinalIgnoreCase));
            }
            var bookmarkNamesToDelete = GetAllBookmarks();
            // Example: all names {A,B,C}, this segment owns {A}, content {A,B,D}: after ExceptWith
            // {B,C}, after IntersectWith {B}. B belongs to another segment, so it is deleted from
            // the document and from the content set, while D is added later.
            bookmarkNamesToDelete.ExceptWith(segmentBookmarkNames);
            bookmarkNamesToDelete.IntersectWith(segmentContentBookmarkNames);
            if (!bookmarkNamesToDelete.Any())
            {
                return;
            }
            // The document change is passed as a callback to UpdateDocumentInUiThread.
            document.UpdateDocumentInUiThread(sd => ResolveBookmarksDuplicates(sd, bookmarkNamesToDelete));
            segmentContentBookmarkNames.ExceptWith(bookmarkNamesToDelete);
        }

        private static void ResolveBookmarksDuplicates(SubDocument subDocument, ISet<string> bookmarkNamesToDelete)
        {
            // Snapshot before removing from the collection being iterated; matching uses the set's
            // case-insensitive comparer.
            foreach (var b in subDocument.Bookmarks.Where(b => bookmarkNamesToDelete.Contains(b.Name)).ToList())
            {
                subDocument.Bookmarks.Remove(b);
            }
        }

        private void SynchronizeImplicitlyAddedBookmarks(IEnumerable<string> segmentContentBookmarkNames,
            Guid segmentId)
        {
            // Names already known for this segment are skipped, and suppression names are excluded
            // whatever the subclass filter is, so a filter that keeps only suppression names adds
            // nothing here.
            foreach (var bn in
                (BookmarkNamesBySegmentId.TryGetValue(segmentId, out var bookmarkNames)
                    ? segmentContentBookmarkNames.Where(bn => !bookmarkNames.Contains(bn))
                    : segmentContentBookmarkNames)
                .Where(b => !BookmarkEx.IsSuppressionBookmark(b)))
            {
                // Add is virtual, so subclass overrides run for each new name.
                Add(bn, segmentId);
            }
        }

        #endregion
    }
}

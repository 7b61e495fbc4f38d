/*
 * Extends the per-segment name sets with a map from bookmark name to its SuppressionBookmarkInfo,
 * so the content type, condition type and rule id can be looked up by name. Add(segmentId, info)
 * and AddRange(infos, segmentId) fill both structures, and RemoveSegment clears both for that
 * segment. SynchronizeAsSuppressionRulesContainer trims map entries whose name no longer appears
 * in any segment, such as names dropped by base synchronization. Segment sets compare names
 * case-insensitively, while this map uses the default comparer.
 */
using Common.DevExpressExtensions;
using Common.Enums;
using Common.Extensions;
using SuccincT.Options;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Data
{
    /// <summary>
    /// ISuppressionBookmarksRepository implementation, that accumulates changes in suppression bookmarks (subset of all bookmarks).
    /// </summary>
    internal sealed class InMemorySuppressionBookmarksRepository : InMemoryBookmarksRepositoryBase, ISuppressionBookmarksRepository
    {
        #region Data members

        /// <summary>
        /// Default Dictionary comparer is case-sensitive, so "Sup1" and "SUP1" are one name in a
        /// segment set but two keys here.
        /// </summary>
        private IDictionary<string, SuppressionBookmarkInfo> SuppressionRuleInfoByBookmarkName { get; } = new Dictionary<string, SuppressionBookmarkInfo>();

        #endregion

        #region ISuppressionBookmarksRepository

        public IDictionary<string, SuppressionBookmarkInfo> GetSuppressionRuleInfoByBookmarkName()
        {
            // Returns the live dictionary, not a copy.
            return SuppressionRuleInfoByBookmarkName;
        }

        /// <summary>
        /// Throws KeyNotFoundException for an unknown name; the Try methods below return None
        /// instead.
        /// </summary>
        public SuppressionBookmarkInfo GetSuppressionBookmarkInfo(string bookmarkName) => SuppressionRuleInfoByBookmarkName[bookmarkName];

        public Option<ContentSuppressionType> TryGetContentSuppressionType(string bookmarkName)
        {
            // A found entry yields its field as Some; a miss yields None.
            return SuppressionRuleInfoByBookmarkName.TryGetValue(bookmarkName, out var value)
                ? value.ContentSuppressionType
                : Option<ContentSuppressionType>.None();
        }

        public Option<SuppressionConditionType> TryGetSuppressionConditionType(string bookmarkName)
        {
            return SuppressionRuleInfoByBookmarkName.TryGetValue(bookmarkName, out var value)
                ? value.SuppressionConditionType
                : Option<SuppressionConditionType>.None();
        }

        public Option<Guid> TryGetSuppressionRuleId(string bookmarkName)
        {
            return SuppressionRuleInfoByBookmarkName.TryGetValue(bookmarkName, out var value)
                ? value.RuleId
                : Option<Guid>.None();
        }

        public bool TryGetValue(Guid segmentId, out ISet<SuppressionBookmarkInfo> suppressionBookmarkInfos)
        {
            // Always assigned, so callers get an empty set rather than null when the segment is
            // unknown.
            suppressionBookmarkInfos = new HashSet<SuppressionBookmarkInfo>();
            if (!base.TryGetValue(segmentId, out ISet<string> bookmarkNames))
            {
                return false;
            }
            foreach (var bookmarkName in bookmarkNames)
            {
                // Throws KeyNotFoundException when a segment name has no map entry, e.g. one added
                // by the base Add(string, Guid) or one differing only in case.
                suppressionBookmarkInfos.Add(SuppressionRuleInfoByBookmarkName[bookmarkName]);
            }
            return true;
        }

        public void Add(Guid segmentId, SuppressionBookmarkInfo suppressionBookmarkInfo)
        {
            // A name already mapped is ignored entirely, even for another segment, so the first
            // registration wins.
            if (SuppressionRuleInfoByBookmarkName.ContainsKey(suppressionBookmarkInfo.BookmarkName))
            {
                return;
            }
            SuppressionRuleInfoByBookmarkName.Add(suppressionBookmarkInfo.BookmarkName, suppressionBookmarkInfo);
            if (!BookmarkNamesBySegmentId.TryGetValue(segmentId, out var bookmarkNames))
            {
                BookmarkNamesBySegmentId.Add(segmentId, bookmarkNames = new HashSet<string>(StringComparer.OrdinalIgnoreCase));
            }
            bookmarkNames.Add(suppressionBookmarkInfo.BookmarkName);
        }

        public void AddRange(IDictionary<string, SuppressionBookmarkInfo> range)
        {
            // Fills only the map; segment sets are untouched.
            SuppressionRuleInfoByBookmarkName.AddRange(range);
        }

        public void AddRange(IEnumerable<KeyValuePair<Guid, IEnumerable<SuppressionBookmarkInfo>>> range)
        {
            foreach (var (key, value) in range)
            {
                AddRange(value, key);
            }
        }

        public void AddRange(IEnumerable<SuppressionBookmarkInfo> suppressionBookmarkInfos, Guid segmentId)
        {
            var enumerable = suppressionBookmarkInfos.ToList();
            // The segment set is inserted before the infos, so a repeated name makes
            // Dictionary.Add throw after the segment is already registered; a repeated segment
            // throws here first.
            BookmarkNamesBySegmentId.Add(segmentId, enumerable.Select(m => m.BookmarkName).ToHashSet(StringComparer.OrdinalIgnoreCase));
            foreach (var suppressionBookmarkInfo in enumerable)
            {
                SuppressionRuleInfoByBookmarkName.Add(suppressionBookmarkInfo.BookmarkName, suppressionBookmarkInfo);
            }
        }

        public override void RemoveSegment(Guid segmentId)
        {
            if (!BookmarkNamesBySegmentId.TryGetValue(segmentId, out var bookmarks))
            {
                return;
            }
            // Every name of the segment loses its map entry, even if another segment also lists
            // it.
            BookmarkNamesBySegmentId.Remove(segmentId);
            foreach (var bookmark in bookmarks)
            {
                SuppressionRuleInfoByBookmarkName.Remove(bookmark);
            }
        }

        public void SynchronizeAsSuppressionRulesContainer()
        {
            // ToList snapshots the keys because entries are removed while iterating; Contains
            // checks all segments case-insensitively.
            foreach (var name in SuppressionRuleInfoByBookmarkName.Keys.Where(n => !Contains(n)).ToList())
            {
                SuppressionRuleInfoByBookmarkName.Remove(name);
            }
        }

        protected override bool IsBookmarkSuitableForSynchronization(string bookmarkName)
        {
            // Limits base synchronization to suppression names, which the base add step then
            // skips.
            return BookmarkEx.IsSuppressionBookmark(bookmarkName);
        }

        #endregion
    }
}

/*
 * Bookmark repository that also keeps a SuppressionBookmarkInfo for each bookmark name;
 * single-value lookups return SuccincT Options, so a missing value can come back as None.
 */
using System;
using System.Collections.Generic;
using SuccincT.Options;

namespace Data
{
    public interface ISuppressionBookmarksRepository : IBookmarkRepository
    {
        IDictionary<string, SuppressionBookmarkInfo> GetSuppressionRuleInfoByBookmarkName();

        SuppressionBookmarkInfo GetSuppressionBookmarkInfo(string bookmarkName);

        Option<Common.Enums.ContentSuppressionType> TryGetContentSuppressionType(string bookmarkName);

        Option<Common.Enums.SuppressionConditionType> TryGetSuppressionConditionType(string bookmarkName);

        Option<Guid> TryGetSuppressionRuleId(string bookmarkName);

        /// <summary>
        /// Overloads the base TryGetValue only by the element type of the out set,
        /// SuppressionBookmarkInfo here versus string.
        /// </summary>
        bool TryGetValue(Guid segmentId, out ISet<SuppressionBookmarkInfo> suppressionBookmarkInfos);
        
        void Add(Guid segmentId, SuppressionBookmarkInfo suppressionBookmarkInfo);

        /// <summary>
        /// Keyed by bookmark name, unlike the base dictionary overload, which is keyed by segment
        /// Guid.
        /// </summary>
        void AddRange(IDictionary<string, SuppressionBookmarkInfo> range);
        void AddRange(IEnumerable<KeyValuePair<Guid,
            IEnumerable<SuppressionBookmarkInfo>>> range);
        void AddRange(IEnumerable<SuppressionBookmarkInfo> suppressionBookmarkInfos, Guid segmentId);

        void SynchronizeAsSuppressionRulesContainer();
    }
}

/*
 * Serializes a document's three bookmark collections into three sibling XML elements in a fixed
 * order: content, anchor, then suppression bookmarks. Each collection is grouped by segment id
 * into Segment elements, and blank bookmark names are dropped. Suppression bookmarks also look up
 * their rule details by name to write extra attributes. Each group is built in memory as one
 * element tree and then written to the writer in one step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using Common.Extensions;
using Data;

namespace Services.Serialization.Writers
{
    /// <summary>
    /// Provides functionality to write bookmarks to xml.
    /// </summary>
    internal sealed class BookmarksWriter : IBookmarksWriter
    {
        /// <inheritdoc/>
        public void WriteBookmarks(XmlWriter writer, IRatDocument document)
        {
            // The element name is pluralised by appending "s", so these calls produce "Bookmarks",
            // "AnchorBookmarks" and "SuppressionBookmarks".
            WriteBookmarks(
                document.ContentBookmarks.GetAllBookmarksBySegmentId(),
                writer,
                "Bookmark");
            WriteBookmarks(
                document.AnchorBookmarks.GetAllBookmarksBySegmentId(),
                writer,
                "AnchorBookmark");
            WriteSuppressionBookmarks(
                document.SuppressionBookmarks.GetAllBookmarksBySegmentId(),
                document.SuppressionBookmarks.GetSuppressionRuleInfoByBookmarkName(),
                writer,
                "SuppressionBookmark");
        }

        private static void WriteBookmarks(
            IDictionary<Guid, ISet<string>> bookmarkNamesBySegmentId,
            XmlWriter writer,
            string bookmarkElementName)
        {
            var bookmarkStoragesElement = new XElement(bookmarkElementName + "s");

            foreach (var segmentId in bookmarkNamesBySegmentId.Keys)
            {
                // All returns true for an empty set as well, so a segment with no names or only
                // blank names gets no Segment element.
                if (bookmarkNamesBySegmentId[segmentId].All(string.IsNullOrWhiteSpace))
                    continue;

                var segmentElement = new XElement("Segment", new XAttribute("Id", segmentId));

                foreach (var bookmarkName in bookmarkNamesBySegmentId[segmentId])
                {
                    if (string.IsNullOrWhiteSpace(bookmarkName))
                        continue;

                    segmentElement.Add(
                        new XElement(
                            bookmarkElementName,
                            new XAttribute("Name", bookmarkName)));
                }

                bookmarkStoragesElement.Add(segmentElement);
            }

            bookmarkStoragesElement.WriteTo(writer);
        }

        private static void WriteSuppressionBookmarks(
            IDictionary<Guid, ISet<string>> bookmarkNamesBySegmentId,
            IDictionary<string, SuppressionBookmarkInfo> suppressionRuleInfoByBookmarkName,
            XmlWriter writer,
            string bookmarkElementName)
        {
            var bookmarkStoragesElement = new XElement(bookmarkElementName + "s");

            foreach (var segmentId in bookmarkNamesBySegmentId.Keys)
            {
                if (bookmarkNamesBySegmentId[segmentId].All(string.IsNullOrWhiteSpace))
                    continue;

                var segmentElement = new XElement("Segment", new XAttribute("Id", segmentId));

                foreach (var bookmarkName in bookmarkNamesBySegmentId[segmentId])
                {
                    if (string.IsNullOrWhiteSpace(bookmarkName))
                        continue;

                    // The indexer requires every non-blank name in the segment sets to have an
                    // entry in the rule info dictionary.
                    var info = suppressionRuleInfoByBookmarkName[bookmarkName];

                    var suppressionElement = new XElement(
                        bookmarkElementName,
                        new XAttribute("BookmarkName", info.BookmarkName),
                        new XAttribute("ContentSuppressionType", info.ContentSuppressionType),
                        new XAttribute("SuppressionConditionType", info.SuppressionConditionType));

                    // RuleId is optional; the attribute is added only when a value is present.
                    if (info.RuleId.Match(out Guid ruleId))
                    {
                        suppressionElement.Add(
                            new XAttribute("RuleId", ruleId));
                    }

                    segmentElement.Add(suppressionElement);
                }

                bookmarkStoragesElement.Add(segmentElement);
            }

            bookmarkStoragesElement.WriteTo(writer);
        }
    }
}

/*
 * Marks tagged segment items in the document's segment contents with anchor bookmarks. The
 * hierarchy is walked depth first from the root's children. An item whose id is also a tag anchor
 * id gets a bookmark over the whole content of each segment it covers, which is either the segment
 * itself or every segment nested under a folder. Each bookmark name is recorded in AnchorBookmarks
 * against the anchor's segment id.
 */
using System;
using System.Collections.Generic;
using Common.DevExpressExtensions;
using Common.Events;
using Common.Extensions;
using Data;
using Data.DocumentSegments;
using Data.Interfaces;
using DevExpress.XtraRichEdit.API.Native;
using SuccincT.Options;
using Tagging.Contracts;

namespace Tagging
{
    internal sealed class SegmentItemTagAnnotationInsertionService: ISegmentItemTagAnnotationInsertionService
    {
        public void InsertSegmentItemTagAnnotations(IRatDocument document)
        {
            InsertSegmentItemTagAnnotations(document.DocumentSegments.SegmentHierarchy.Root.Children, document);
        }

        /// <summary>
        /// Returns all segments found under the given items so an enclosing tagged folder can
        /// bookmark them too; a segment under several tagged items gets one bookmark per item.
        /// Items that are neither segments nor folders are skipped.
        /// </summary>
        private static IEnumerable<IRaSegment> InsertSegmentItemTagAnnotations(
            IEnumerable<IRaSegmentItem> segmentItems, IRatDocument document)
        {
            var segmentsInProcess = new List<IRaSegment>();

            foreach (var sItem in segmentItems)
            {
                var segmentTagAnchor = GetSegmentItemTagAnchor(document, sItem.Id);

                if (sItem is IRaSegment sItemContent)
                {
                    segmentTagAnchor.MatchExec(ta => TagSegmentItems(sItemContent.Yield(), ta, document));
                    segmentsInProcess.Add(sItemContent);
                    continue;
                }

                if (!(sItem is IRaSegmentFolder sFolder))
                {
                    continue;
                }

                // Children are handled first, so inner tagged folders are bookmarked before this
                // one.
                var folderSegments = InsertSegmentItemTagAnnotations(sFolder.Children, document).ToReadOnly();
                segmentTagAnchor.MatchExec(ta => TagSegmentItems(folderSegments, ta, document));
                segmentsInProcess.AddRange(folderSegments);
            }

            return segmentsInProcess;
        }

        private static Option<ITagAnchor> GetSegmentItemTagAnchor(IRatDocument document, Guid segmentItemId) =>
            document.TagAnchors.TryFind(segmentItemId.ToString()).ToOption();

        private static void TagSegmentItems(IEnumerable<IRaSegment> segments, ITagAnchor tagAnchor, IRatDocument document)
        {
            var bookmarkName = BookmarkEx.GetAnchorBookmarkName(tagAnchor.Id);

            foreach (var segment in segments)
            {
                var segmentContent = FindSegmentContent(document, segment.Id);
                segmentContent.Bookmarks.Create(segmentContent.Range, bookmarkName);
                document.AnchorBookmarks.Add(bookmarkName, tagAnchor.DocumentSegmentId);
            }
        }

        private static Document FindSegmentContent(IDocumentSegmentsContainer document, Guid segmentId) =>
            document.DocumentSegments.Find(segmentId).NewContent;
    }
}

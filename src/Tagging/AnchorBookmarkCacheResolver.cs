/*
 * Collects the anchor bookmarks of a piece table and pairs each one with a data type. The
 * validation service derives that type from the tag anchor's data type and from the taxonomy of
 * the anchor's first tag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.DevExpressExtensions.Model;
using Common.Extensions;
using Data.Enums;
using DevExpress.XtraRichEdit.Model;
using EnsureThat;
using SuccincT.Options;
using Tagging.Contracts;

namespace Tagging
{
    internal sealed class AnchorBookmarkCacheResolver : IAnchorBookmarkCacheResolver
    {
        private readonly Services.Contracts.Validation.IValidationService _validationService;

        public AnchorBookmarkCacheResolver(Services.Contracts.Validation.IValidationService validationService)
        {
            Ensure.That(validationService, nameof(validationService)).IsNotNull();
            _validationService = validationService;
        }

        /// <summary>
        /// Walks the bookmarks by index and keeps those that IsAnchorBookmark accepts, in
        /// piece-table order. A piece table without any anchor bookmarks yields an empty list.
        /// </summary>
        public IReadOnlyCollection<Bookmark> GetAnchorBookmarks(PieceTable pieceTable)
        {
            var anchorBookmarks = new List<Bookmark>();

            for (var index = 0; index < pieceTable.Bookmarks.Count; index++)
            {
                var bookmark = pieceTable.Bookmarks[index];
                if (bookmark.IsAnchorBookmark())
                {
                    anchorBookmarks.Add(bookmark);
                }
            }

            return anchorBookmarks;
        }

        public IReadOnlyCollection<(Bookmark AnchorBookmark, DataType DataType)> GetAnchorBookmarksWithDataTypes(Data.IRatDocument document, IEnumerable<Bookmark> anchorBookmarks)
        {
            return anchorBookmarks.Select(ab =>
            {
                // Each bookmark is resolved to its tag anchor through the id it carries. The
                // output has one pair per input bookmark, in input order.
                var tagAnchor = document.TagAnchors.Find(ab.GetTagAnchorId());
                var dataType = _validationService.GetTagDataType(tagAnchor.Data.Type, TryFindAnchorDocumentTaxonomy(document, tagAnchor));
                return (ab, dataType);
            }).ToReadOnly();
        }

        internal static string TryFindAnchorDocumentTaxonomy(Data.IRatDocument document, Data.ITagAnchor tagAnchor)
        {
            // Only the first tag is consulted: its XBRL tag's TaxonomyId is returned, or null when
            // the anchor has no tags.
            return tagAnchor.Tags.TryFirst().FastMap(ti => document.XbrlTags.Find(ti).TaxonomyId).OrValue((string)null);
        }
    }
}

/*
 * Builds the rendering info for one editor bookmark by resolving the bookmark's tag anchor in the
 * document and the XBRL tags that reference that anchor. A bookmark with no resolvable anchor gets
 * fixed values: not prior-period, no tags, NotApplicable balance, plus suppression details. An
 * anchored bookmark gets values taken from the anchor and its tags, with the balance looked up per
 * tag through the taxonomy service.
 */
using Common;
using Common.DevExpressExtensions;
using Common.Enums;
using Common.Extensions;
using Data;
using Data.Enums;
using DevExpress.XtraRichEdit.API.Native;
using DevExpress.XtraRichEdit.API.Native.Implementation;
using EnsureThat;
using Services.Contracts.Taxonomy;
using Services.Presentation.Contracts;
using SuccincT.Options;
using System.Collections.Generic;
using System.Linq;
using TaxonomyData.Enums;

namespace Services.Presentation
{
	internal sealed class BookmarkRenderingInfoCreationService : IBookmarkRenderingInfoCreationService
	{
		private readonly ITaxonomyService _taxonomyService;

		public BookmarkRenderingInfoCreationService(ITaxonomyService taxonomyService)
		{
			Ensure.That(taxonomyService, "taxonomyService").IsNotNull();
			_taxonomyService = taxonomyService;
		}

		public BookmarkRenderingInfo CreateBookmarkRenderingInfo(IRatDocument document, Bookmark bookmark, BookmarkHighlightingMode bookmarkHighlightingMode)
		{
			// Null when the bookmark carries no tag anchor id, when the document is null, or when
			// the id is not found in the document's anchors.
			var tagAnchor = bookmark.TryGetTagAnchorId(out var tagAnchorId)
				? document?.TagAnchors.TryFind(tagAnchorId)
				: null;

			if (tagAnchor == null)
			{
				// Only this path passes suppression details; the anchored path passes the anchor's
				// adaptor type instead.
				return new BookmarkRenderingInfo(
					new FixedRange(bookmark.Range.Start.ToInt(), bookmark.Range.Length),
					((NativeDocumentPosition)bookmark.Range.Start).PieceTable,
					false,
					IsReadOnly(document, bookmark),
					false,
					bookmark.IsAnchorBookmark(),
					BalanceType.NotApplicable,
					bookmarkHighlightingMode,
					isSuppressionBookmark: bookmark.IsSuppressionBookmark(),
					contentSuppressionType: document?.SuppressionBookmarks.TryGetContentSuppressionType(bookmark.Name));
			}

			// The document is non-null here, since a found anchor required one.
			var tags = document.XbrlTags.GetTagsByAnchorRef(tagAnchor.Id);

			return new BookmarkRenderingInfo(
				new FixedRange(bookmark.Range.Start.ToInt(), bookmark.Range.Length),
				((NativeDocumentPosition)bookmark.Range.Start).PieceTable,
				tagAnchor.Data.TaggingContext.Period.CategoryId == XbrlPeriod.PreviousPeriodCategoryId,
				IsReadOnly(document, bookmark),
				tags.Any(),
				bookmark.IsAnchorBookmark(),
				GetBalanceMetadataValue(tags, tagAnchor),
				bookmarkHighlightingMode,
				tagAnchor.Data.AdaptorType);
		}

		/// <summary>
		/// Repeats the anchor lookup and gives false whenever the anchor cannot be found, so plain
		/// bookmarks are never read-only.
		/// </summary>
		private static bool IsReadOnly(IRatDocument document, Bookmark bookmark) => 
			bookmark.TryGetTagAnchorId(out var tagAnchorId) && (document?.TagAnchors.TryFind(tagAnchorId)?.IsReadOnly ?? false);

		/// <summary>
		/// Balance applies only when every tag is string-typed; any other data type gives NotApplicable. One
		/// distinct balance is returned as is, several give Mixed, and an empty tag list also gives
		/// Mixed since TrySingle finds nothing.
		/// </summary>
		private BalanceType GetBalanceMetadataValue(IReadOnlyCollection<IXbrlTag> tags, ITagAnchor anchor)
		{
			var hasNonStringTags = tags.Any(t => t.DataType != DataType.Text);

			if (!hasNonStringTags)
			{
				// Each tag is looked up together with the anchor's data; for example two tags both
				// giving Debit collapse to one Debit.
				return tags
					.Select(t => _taxonomyService.GetBalanceForTag(anchor.Data, t))
					.Distinct()
					.TrySingle()
					.OrValue(BalanceType.Mixed);
			}

			return BalanceType.NotApplicable;
		}
	}
}

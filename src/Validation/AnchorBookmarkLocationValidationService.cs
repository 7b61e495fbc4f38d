/*
 * Flags numeric anchors whose bookmarked content does not start and end in the same layout row of
 * the current segment. The public method runs the whole check inside a catch that logs and returns
 * no results, so any failure yields an empty list instead of an exception. Layout rows are indexed
 * twice, by first and by last log position, and each bookmark's start and end are mapped to a row
 * through these indexes before the two rows are compared.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.DevExpressExtensions;
using Common.DevExpressExtensions.Model;
using Common.Extensions;
using Common.Layout;
using Data;
using Data.Enums;
using Data.Interfaces;
using DevExpress.XtraRichEdit.Layout;
using DevExpress.XtraRichEdit.Model;
using EnsureThat;
using Prism.Logging;
using SuccincT.Functional;
using Tagging.Contracts;
using Validation.Contracts;
using Validation.Properties;

namespace Validation
{
    internal sealed class AnchorBookmarkLocationValidationService : IAnchorBookmarkLocationValidationService
    {
        /// <summary>
        /// Supplies the anchor bookmarks of a piece table and pairs them with their data types.
        /// </summary>
        private readonly IAnchorBookmarkCacheResolver _anchorBookmarkCacheResolver;
        private readonly ILoggerFacade _logger;

        public AnchorBookmarkLocationValidationService(IAnchorBookmarkCacheResolver anchorBookmarkCacheResolver,
            ILoggerFacade logger)
        {
            Ensure.That(anchorBookmarkCacheResolver, nameof(anchorBookmarkCacheResolver)).IsNotNull();
            Ensure.That(logger, nameof(logger)).IsNotNull();

            _anchorBookmarkCacheResolver = anchorBookmarkCacheResolver;
            _logger = logger;
        }

        public IEnumerable<IValidationResult> ValidateThatNumericAnchorsContentsLocatedInSameRow(IRatDocument document)
        {
            try
            {
                // The internal method fills a list eagerly, so any exception it raises happens
                // inside this try and not during later enumeration.
                return ValidateThatNumericAnchorsContentsLocatedInSameRowInternal(document);
            }
            catch (Exception ex)
            {
                _logger.WarnLow($"An error occurred when checking that numeric anchors contents located in same row: {ex}");

                return Enumerable.Empty<IValidationResult>();
            }
        }

        private IEnumerable<IValidationResult> ValidateThatNumericAnchorsContentsLocatedInSameRowInternal(IRatDocument document)
        {
            var errors = new List<IValidationResult>();

            var layout = document.CurrentSegment.NewContent.GetDocumentServer().ModelDocumentLayout;
            var pieceTable = layout.DocumentModel.MainPieceTable;
            var bookmarks = GetNumericAnchorBookmarks(pieceTable, document);

            // Returning here skips indexing the layout rows when there is nothing to check.
            if (bookmarks.IsEmpty())
            {
                return errors;
            }

            var documentLayoutWrapper = new DocumentLayoutWrapper(layout, layout.DocumentModel.MainPieceTable);

            // ToDictionary throws if two rows share a first position; that reaches the public
            // catch, and the whole check then reports nothing.
            var rowsByStartPosition = documentLayoutWrapper.Rows.ToDictionary(r => r.Row.GetFirstPosition(pieceTable).LogPosition);
            var rowsWithStartPositions = rowsByStartPosition.OrderBy(x => x.Key).Select(x => (x.Value, x.Key)).ToList();

            var rowsByEndPosition = documentLayoutWrapper.Rows.ToDictionary(r => r.Row.GetLastPosition(pieceTable).LogPosition);
            var rowsWithEndPositions = rowsByEndPosition.OrderBy(x => x.Key).Select(x => (x.Value, x.Key)).ToList();

            foreach (var bookmark in bookmarks)
            {
                var startRow = FindStartRow(rowsByStartPosition, rowsWithStartPositions, bookmark.NormalizedStart);
                var endRow = FindEndRow(rowsByEndPosition, rowsWithEndPositions, bookmark.NormalizedEnd);

                // Different rows mean the anchor's content spans more than one row, which is
                // reported as a blocking layout error.
                if (startRow != endRow)
                {
                    errors.Add(CreateInvalidNumericAnchorLocationValidationError(bookmark.Name));
                }
            }

            return errors;
        }

        /// <summary>
        /// Keeps bookmarks typed Numeric whose tag anchor, found by the id taken from the bookmark,
        /// has at least one tag.
        /// </summary>
        private IReadOnlyCollection<Bookmark> GetNumericAnchorBookmarks(PieceTable pieceTable,
            IRatDocument document) => _anchorBookmarkCacheResolver.GetAnchorBookmarks(pieceTable)
            .Into(bs => _anchorBookmarkCacheResolver.GetAnchorBookmarksWithDataTypes(document, bs))
            .Where(x => x.Item2 == DataType.Numeric
                        && document.TagAnchors.Find(x.Item1.GetTagAnchorId()).Tags.IsNotEmpty())
            .Select(x => x.Item1)
            .ToReadOnly();

        /// <summary>
        /// An exact row start wins; otherwise the first row starting after the position is found
        /// and the row before it is taken. With rows starting at 0, 10 and 20, position 14 finds
        /// the row at 20 and returns the row at 10.
        /// </summary>
        private static RowWrapper FindStartRow(IReadOnlyDictionary<DocumentLogPosition, RowWrapper> rowsByStartPosition,
            IReadOnlyCollection<(RowWrapper, DocumentLogPosition)> rowsWithStartPositions, DocumentLogPosition startPosition)
        {
            if (rowsByStartPosition.TryGetValue(startPosition, out var row))
            {
                return row;
            }

            var previousRow = rowsWithStartPositions.SkipWhile(x => x.Item2 <= startPosition).FirstOrDefault();

            // A default tuple means no row starts after the position, so it lies in the last row,
            // as position 25 does in the example above.
            return previousRow.Item1 == null && previousRow.Item2 == default(DocumentLogPosition)
                ? rowsWithStartPositions.Last().Item1
                : previousRow.Item1.TryFindPreviousRow();
        }

        /// <summary>
        /// Returns the row that ends at or after the position: with rows ending at 9, 19 and 29,
        /// position 14 resolves to the row ending at 19. First throws when the position is past
        /// every row end.
        /// </summary>
        private static RowWrapper FindEndRow(IReadOnlyDictionary<DocumentLogPosition, RowWrapper> rowsByEndPosition,
            IReadOnlyCollection<(RowWrapper, DocumentLogPosition)> rowsWithEndPositions, DocumentLogPosition endPosition)
        {
            if (rowsByEndPosition.TryGetValue(endPosition, out var row))
            {
                return row;
            }

            var nextRow = rowsWithEndPositions.SkipWhile(x => x.Item2 < endPosition).First();

            return nextRow.Item1;
        }

        private static IValidationResult CreateInvalidNumericAnchorLocationValidationError(string name) => new ValidationResult
        {
            Result = ValidationResultType.FailBlocking,
            Category = Resources.LayoutIssuesValidationCategory,
            Message = Resources.InvalidNumericAnchorLocationFailMessage,
            AnchorIds = new[] { BookmarkEx.GetTagAnchorId(name) }
        };
    }
}

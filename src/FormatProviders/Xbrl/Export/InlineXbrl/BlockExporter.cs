/*
 * Wraps the export of a single page-body block with the opening and closing of the tag annotations
 * whose ranges touch that block. ExportBlock splits the bookmarks found at the block's boundary
 * rows by their flag. Flagged ones are opened just before the block and closed just after it. The
 * rest are either opened as ranges spanning several blocks or handled as continuous tags that are
 * restarted in each block they cross. State carried from one block to the next lives in the shared
 * exporting context: stacks of continuous and non-continuous tag contexts, and sets of anchor ids
 * whose start or end is ignored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Extensions;
using DevExpress.XtraRichEdit.Model;
using EnsureThat;
using FormatProviders.Xbrl.Export.InlineXbrl.Extensions;
using FormatProviders.Xbrl.Export.InlineXbrl.Models;
using SuccincT.Functional;

namespace FormatProviders.Xbrl.Export.InlineXbrl
{
    internal sealed class BlockExporter : IBlockExporter
    {
        private readonly IBoundaryAnnotationsFinder _boundaryAnnotationsFinder;
        private readonly ITagAnnotationLocationValidator _tagAnnotationLocationValidator;
        private readonly IBlockContentService _blockContentService;
        private readonly ITagAnnotationExporter _tagAnnotationExporter;
        /// <summary>
        /// Shared with the four collaborators built in the constructor; its tag context stacks and
        /// ignore sets persist across ExportBlock calls.
        /// </summary>
        private readonly InlineXbrlExportingContext _context;

        public BlockExporter(
            Func<InlineXbrlExportingContext, IBoundaryAnnotationsFinder> boundaryAnnotationsFinderFactory,
            Func<InlineXbrlExportingContext, ITagAnnotationLocationValidator> tagAnnotationLocationValidatorFactory,
            Func<InlineXbrlExportingContext, IBlockContentService> blockContentServiceFactory,
            Func<InlineXbrlExportingContext, ITagAnnotationExporter> tagAnnotationExporterFactory,
            InlineXbrlExportingContext context)
        {
            Ensure.That(boundaryAnnotationsFinderFactory, nameof(boundaryAnnotationsFinderFactory)).IsNotNull();
            Ensure.That(tagAnnotationLocationValidatorFactory, nameof(tagAnnotationLocationValidatorFactory)).IsNotNull();
            Ensure.That(blockContentServiceFactory, nameof(blockContentServiceFactory)).IsNotNull();
            Ensure.That(tagAnnotationExporterFactory, nameof(tagAnnotationExporterFactory)).IsNotNull();
            Ensure.That(context, nameof(context)).IsNotNull();

            // Each factory is called once with the same context instance, so the collaborators and
            // this exporter all read and change one exporting context.
            _boundaryAnnotationsFinder = boundaryAnnotationsFinderFactory(context);
            _tagAnnotationLocationValidator = tagAnnotationLocationValidatorFactory(context);
            _blockContentService = blockContentServiceFactory(context);
            _tagAnnotationExporter = tagAnnotationExporterFactory(context);
            _context = context;
        }

        /// <summary>
        /// Blocks outside the page body are exported with no tag handling. The start calls run
        /// outermost first and the end calls run in mirror order: several-block tags, then
        /// continuous tags, then single-block tags directly around exportBlock.
        /// </summary>
        public void ExportBlock(Action exportBlock, object blockContainer, bool isPageBody)
        {
            if (!isPageBody)
            {
                exportBlock();
                return;
            }

            // Only the first row is used later on; both rows are passed to the finder.
            var boundaryRows = GetBoundaryRows(blockContainer);
            // Each item pairs a bookmark with a flag; true sends it down the single-block path,
            // false down the several-block or continuous path.
            var boundaryTagBookmarks = _boundaryAnnotationsFinder.GetBoundaryTagBookmarksHavingTextType(boundaryRows);
            var nonPairedBoundaryTagBookmarks = boundaryTagBookmarks
                .Where(x => !x.Item2)
                .Select(x => x.Item1)
                .ToReadOnly();

            var nonContinuousTags = StartExportingNonContinuousTagsWrappingSeveralBlocks(
                nonPairedBoundaryTagBookmarks,
                boundaryRows.Item1,
                blockContainer);

            // Flag-false bookmarks that did not validate as spanning several blocks become
            // continuous tags; LINQ Except also drops duplicates.
            var continuousTags = nonPairedBoundaryTagBookmarks.Except(nonContinuousTags);

            // Continuous tags carried over from earlier blocks are reopened or closed here, before
            // any new continuous tag is started in this block.
            var notClosedContinuousTags = ContinueExportingContinuousTags(blockContainer);

            var startedContinuousTags = StartExportingContinuousTagsWrappingBlock(blockContainer, continuousTags);

            StartExportingNonContinuousTagsWrappingSingleBlock(boundaryTagBookmarks);

            exportBlock();

            EndExportingNonContinuousTagsWrappingSingleBlock(boundaryTagBookmarks.Reverse());

            // Both the newly started tags and the carried-over tags are closed only when this
            // block is the last one in its parent.
            EndExportingContinuousTagsIfNeeded(
                blockContainer,
                startedContinuousTags.Concat(notClosedContinuousTags));

            EndExportingNonContinuousTagsWrappingSeveralBlocks(blockContainer);
        }

        /// <summary>
        /// An area spans from the first row of its first column to the last row of its last column,
        /// and a row is both of its own boundaries. First and Last throw on an empty area or
        /// column, and any other container type throws.
        /// </summary>
        private static (RowWrapper firstRow, RowWrapper lastRow) GetBoundaryRows(object blockContainer)
        {
            switch (blockContainer)
            {
                case AreaWrapper area:
                    return (
                        area.Columns.First().Rows.First(),
                        area.Columns.Last().Rows.Last());

                case ColumnWrapper column:
                    return (
                        column.Rows.First(),
                        column.Rows.Last());

                case RowWrapper row:
                    return (row, row);

                default:
                    throw new ArgumentOutOfRangeException(
                        $"Unsupported '{blockContainer.GetType().Name}' block container type");
            }
        }

        /// <summary>
        /// Tags that wrap several blocks and exports them, if they can be exported here.
        /// </summary>
        private IEnumerable<Bookmark> StartExportingNonContinuousTagsWrappingSeveralBlocks(
            IEnumerable<Bookmark> nonPairedBoundaryTagBookmarks,
            RowWrapper row,
            object blockContainer)
        {
            var nonContinuousTags = new List<Bookmark>();

            var nonContinuousTagResults = GetValidLocationResults(
                nonPairedBoundaryTagBookmarks,
                row,
                blockContainer);

            foreach (var r in nonContinuousTagResults)
            {
                var tagAnchorId = r.TagBookmark.GetTagAnchorId();

                // Both ids are ignored, and the bookmark is still returned, even if the start
                // export below fails, so it is kept out of the continuous set either way.
                _context.TagBookmarkStartIdsToIgnore.Add(tagAnchorId);
                _context.TagBookmarkEndIdsToIgnore.Add(tagAnchorId);

                if (_tagAnnotationExporter.TryExportTagAnnotationRangeStart(r.TagBookmark, false))
                {
                    // The context is keyed by the container that the validator returned, not
                    // necessarily the current one; that container is matched later in
                    // EndExportingNonContinuousTagsWrappingSeveralBlocks.
                    _context.PushNonContinuousTagContext(r.BlockContainer, r.TagBookmark);
                }

                nonContinuousTags.Add(r.TagBookmark);
            }

            return nonContinuousTags;
        }

        private IEnumerable<ValidationLocationResult> GetValidLocationResults(
            IEnumerable<Bookmark> tagBookmarks,
            RowWrapper row,
            object blockContainer)
        {
            // Validation starts from the first boundary row, and only results marked valid are
            // kept.
            return tagBookmarks
                .Select(tb => _tagAnnotationLocationValidator
                    .ValidateThatTagAnnotationWrapsSeveralBlocks(tb, row, blockContainer))
                .Where(r => r.IsValid)
                .ToReadOnly();
        }

        /// <summary>
        /// Extends continuous tags exporting range. Exports tags to continue.
        /// </summary>
        private IEnumerable<Bookmark> ContinueExportingContinuousTags(object blockContainer)
        {
            var notClosedTagBookmarks = new List<Bookmark>();

            // A working copy that shrinks as nested bookmarks are closed, so a later context in
            // the loop does not end them again.
            var tagBookmarks = _context.GetNestedTags().ToList();

            // Contexts whose tag ends inside this block come first; among equals, the tag that
            // ends later is visited first.
            foreach (var tagContext in GetTagExportingContextsThatDoNotContainBlock(blockContainer))
            {
                if (_blockContentService.DoesBlockContainTagBookmark(blockContainer, tagContext.TagBookmark))
                {
                    // A tag ending in this block is closed here only when it fails the
                    // several-block check from this block's first row.
                    if (DoTagsHaveContinuations(blockContainer, tagContext))
                    {
                        // Bookmarks listed ahead of this tag are ended first and then removed from
                        // the working copy. Example: with [C, B, A], closing A ends C and B and
                        // then A, and the next context no longer sees C or B.
                        var nestedBookmarks = tagBookmarks
                            .TakeWhile(tb => tb.GetTagAnchorId() != tagContext.TagBookmark.GetTagAnchorId())
                            .ToList();
                        tagBookmarks.RemoveRange(nestedBookmarks);

                        var nestedContinuousTagContexts = nestedBookmarks
                            .Into(_context.FindContinuousTagContexts);
                        foreach (var c in nestedContinuousTagContexts)
                        {
                            _tagAnnotationExporter.ExportContinuousTagEnd(c.TagBookmark);
                        }

                        // The cleared container is what
                        // GetTagExportingContextsThatDoNotContainBlock passes as the root when the
                        // next block is exported.
                        tagContext.BlockContainer = null;
                        _tagAnnotationExporter.ExportContinuousTagEnd(tagContext.TagBookmark);
                    }
                }
                else
                {
                    // The tag runs past this block, so it is re-anchored to this block and
                    // returned so that it can be ended if this block is the last in its parent.
                    tagContext.BlockContainer = blockContainer;

                    notClosedTagBookmarks.Add(tagContext.TagBookmark);

                    // The start is exported only once per tag. The flag passed is whether the tag
                    // fails the several-block check here.
                    if (!_tagAnnotationExporter.WereStartTagsAlreadyExported(tagContext.TagBookmark))
                    {
                        _tagAnnotationExporter.ExportContinuousTagStart(
                            tagContext.TagBookmark,
                            DoTagsHaveContinuations(blockContainer, tagContext));
                    }
                }
            }

            return notClosedTagBookmarks;
        }

        private IEnumerable<TagExportingContext> GetTagExportingContextsThatDoNotContainBlock(object blockContainer)
        {
            // Drops contexts whose recorded container the service reports as holding this block.
            return _context.GetContinuousTagContexts()
                .Where(c => !_blockContentService.IsNestedBlock(c.BlockContainer, blockContainer))
                .OrderByDescending(c => _blockContentService.DoesBlockContainTagBookmark(blockContainer, c.TagBookmark))
                .ThenByDescending(c => c.TagBookmark.NormalizedEnd);
        }

        private bool DoTagsHaveContinuations(object blockContainer, TagExportingContext tagContext)
        {
            // Recomputes the boundary rows and negates the validator's result, so true means the
            // tag does not wrap several blocks starting at the first row.
            return !_tagAnnotationLocationValidator
                    .ValidateThatTagAnnotationWrapsSeveralBlocks(
                        tagContext.TagBookmark,
                        GetBoundaryRows(blockContainer).firstRow,
                        blockContainer)
                    .IsValid;
        }

        /// <summary>
        /// Exports continuous tags that wrap the current block. Pushes context to the stack.
        /// </summary>
        private IEnumerable<Bookmark> StartExportingContinuousTagsWrappingBlock(
            object blockContainer,
            IEnumerable<Bookmark> tagBookmarks)
        {
            var exportedTagBookmarks = new List<Bookmark>();

            foreach (var tb in tagBookmarks)
            {
                // Tags that end inside this block are not started as continuous here.
                if (_blockContentService.DoesBlockContainTagBookmark(blockContainer, tb))
                {
                    continue;
                }

                // Only the start id is ignored here, whereas the non-continuous paths ignore both
                // ids.
                _context.TagBookmarkStartIdsToIgnore.Add(tb.GetTagAnchorId());
                if (_tagAnnotationExporter.TryExportTagAnnotationRangeStart(tb, true))
                {
                    _context.PushContinuousTagContext(blockContainer, tb);

                    exportedTagBookmarks.Add(tb);
                }
            }

            // The list is reversed in place, so that the later closing runs opposite to the
            // opening order.
            exportedTagBookmarks.Reverse();
            return exportedTagBookmarks;
        }

        private void StartExportingNonContinuousTagsWrappingSingleBlock(
            IEnumerable<(Bookmark bookmark, bool isTextTag)> boundaryTagBookmarks)
        {
            var nonPairedTagBookmarks = boundaryTagBookmarks
                .Where(t => t.isTextTag)
                .Select(t => t.bookmark);
            foreach (var tb in nonPairedTagBookmarks)
            {
                // The result of the start export is not checked, and both ids are ignored
                // regardless of it.
                _tagAnnotationExporter.TryExportTagAnnotationRangeStart(tb, false);

                var tagAnchorId = tb.GetTagAnchorId();
                _context.TagBookmarkStartIdsToIgnore.Add(tagAnchorId);
                _context.TagBookmarkEndIdsToIgnore.Add(tagAnchorId);
            }
        }

        private void EndExportingNonContinuousTagsWrappingSingleBlock(
            IEnumerable<(Bookmark bookmark, bool isTextTag)> boundaryTagBookmarks)
        {
            // The caller passes the reversed sequence, so the last tag opened is the first one
            // closed.
            var nonPairedTagBookmarks = boundaryTagBookmarks
                .Where(t => t.isTextTag)
                .Select(t => t.bookmark);
            foreach (var tb in nonPairedTagBookmarks)
            {
                _tagAnnotationExporter.ExportTagAnnotationRangeEnd(tb);
            }
        }

        private void EndExportingContinuousTagsIfNeeded(
            object blockContainer,
            IEnumerable<Bookmark> notClosedTagBookmarks)
        {
            // "Last" means the last row of its column, the last column of its area, or the last
            // area of its page. Any other container type counts as not last, so nothing is ended.
            var isLastBlock =
                blockContainer is RowWrapper r && r.Column.Rows.Last() == r
                || blockContainer is ColumnWrapper c && c.Area.Columns.Last() == c
                || blockContainer is AreaWrapper a && a.Page.Areas.Last() == a;

            if (!isLastBlock)
            {
                return;
            }

            var tagContexts = _context.FindContinuousTagContexts(notClosedTagBookmarks);
            foreach (var tagContext in tagContexts)
            {
                _tagAnnotationExporter.ExportContinuousTagEnd(tagContext.TagBookmark);
            }
        }

        private void EndExportingNonContinuousTagsWrappingSeveralBlocks(object blockContainer)
        {
            var tagBookmarks = _context.GetNestedTags().ToList();

            // Handles every non-continuous context anchored to this block: bookmarks ahead of it
            // in the nested list are ended as continuous tags, and then its own range is popped by
            // anchor id and ended.
            foreach (var tagContext in GetTagExportingContextsByBlockContainer(blockContainer))
            {
                foreach (var tb in tagBookmarks
                    .TakeWhile(tb => tb.GetTagAnchorId() != tagContext.TagBookmark.GetTagAnchorId())
                    .ToList())
                {
                    _tagAnnotationExporter.ExportContinuousTagEnd(tb);

                    tagBookmarks.Remove(tb);
                }

                var nonContinuousTagContext = _context.PopNonContinuousTagContext(
                    tagContext.TagBookmark.GetTagAnchorId());
                _tagAnnotationExporter.ExportTagAnnotationRangeEnd(nonContinuousTagContext.TagBookmark);

                // Removing the popped bookmark stops the TakeWhile of a later context from passing
                // it and ending it a second time.
                tagBookmarks.Remove(nonContinuousTagContext.TagBookmark);
            }
        }

        private IReadOnlyCollection<TagExportingContext> GetTagExportingContextsByBlockContainer(object container)
        {
            // Compares by reference with the container recorded when the context was pushed.
            return _context.GetNonContinuousTagContexts()
                .Where(c => c.BlockContainer == container)
                .ToReadOnly();
        }
    }
}

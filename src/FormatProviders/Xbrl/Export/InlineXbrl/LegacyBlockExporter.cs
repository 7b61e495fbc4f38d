/*
 * Wraps the export of one document block in the opening and closing of tag annotations whose
 * bookmarks touch the block's boundary paragraphs, all through a context object shared with the
 * helper services. Boundary bookmarks come in two kinds: those flagged as starts wrap just this
 * block, and the others may span several blocks, where they are validated and kept open
 * (non-continuous) or else reopened per block (continuous). Either ExportBlock does the whole
 * sequence around a callback, or ExportStartOfBlock and ExportEndOfBlock split it in two. In the
 * split form, the returned BlockExportingContext must be passed back after the block's content is
 * written. Opened tags are registered in the shared context so later blocks can close or continue
 * them.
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
    /// <summary>
    /// Holds no per-block state of its own: the open-tag stacks and ignore sets live in the shared
    /// context, so calls for successive blocks must come in document order.
    /// </summary>
    internal sealed class LegacyBlockExporter : ILegacyBlockExporter
    {
        private readonly ILegacyBoundaryAnnotationsFinder _boundaryAnnotationsFinder;
        private readonly ILegacyTagAnnotationLocationValidator _tagAnnotationLocationValidator;
        private readonly ILegacyBlockContentService _blockContentService;
        private readonly ILegacyTagAnnotationExporter _tagAnnotationExporter;
        private readonly LegacyInlineXbrlExportingContext _context;

        /// <summary>
        /// Each factory gets the same context instance, so every helper service and this class read
        /// and change one shared export state.
        /// </summary>
        public LegacyBlockExporter(
            Func<LegacyInlineXbrlExportingContext, ILegacyBoundaryAnnotationsFinder> boundaryAnnotationsFinderFactory,
            Func<LegacyInlineXbrlExportingContext, ILegacyTagAnnotationLocationValidator> tagAnnotationLocationValidatorFactory,
            Func<LegacyInlineXbrlExportingContext, ILegacyBlockContentService> blockContentServiceFactory,
            Func<LegacyInlineXbrlExportingContext, ILegacyTagAnnotationExporter> tagAnnotationExporterFactory,
            LegacyInlineXbrlExportingContext context)
        {
            Ensure.That(boundaryAnnotationsFinderFactory).IsNotNull();
            Ensure.That(tagAnnotationLocationValidatorFactory).IsNotNull();
            Ensure.That(blockContentServiceFactory).IsNotNull();
            Ensure.That(tagAnnotationExporterFactory).IsNotNull();
            Ensure.That(context).IsNotNull();

            _boundaryAnnotationsFinder = boundaryAnnotationsFinderFactory.Invoke(context);
            _tagAnnotationLocationValidator = tagAnnotationLocationValidatorFactory.Invoke(context);
            _blockContentService = blockContentServiceFactory.Invoke(context);
            _tagAnnotationExporter = tagAnnotationExporterFactory.Invoke(context);
            _context = context;
        }

        /// <summary>
        /// Runs the full open/export/close sequence around exportBlock. The steps match
        /// ExportStartOfBlock followed by ExportEndOfBlock, and must stay in step with that pair.
        /// </summary>
        public void ExportBlock(
            (Paragraph StartParagraph, Paragraph EndParagraph) boundaryParagraphs,
            Action exportBlock,
            object blockContainer,
            object parentBlockContainer,
            bool isLastChildBlock)
        {
            var startParagraph = boundaryParagraphs.StartParagraph;

            // Each entry pairs a tag bookmark with IsStart; only entries with IsStart false are
            // candidates for tags spanning several blocks.
            var boundaryTagBookmarksAndTypes = _boundaryAnnotationsFinder
                .GetBoundaryTagBookmarksHavingTextType(boundaryParagraphs);

            /* Note: Boundary tags which are not pairs wrap more than one block. */
            var nonPairedBoundaryTagBookmarks = boundaryTagBookmarksAndTypes
                .Where(x => !x.IsStart)
                .Select(x => x.TagBookmark)
                .ToReadOnly();

            // Returns the non-paired bookmarks that passed validation, even those whose start tag
            // could not be exported, so none of them reach the continuous-tag path below.
            var exportedNonPairedBoundaryTagBookmarks = StartExportingNonContinuousTagsWrappingSeveralBlocks(
                nonPairedBoundaryTagBookmarks,
                startParagraph,
                parentBlockContainer is TableCell);

            // Holds what is left: the non-paired bookmarks that failed the several-blocks
            // validation, which are then treated as continuous tags.
            var pairedBoundaryTagBookmarks = nonPairedBoundaryTagBookmarks
                .Except(exportedNonPairedBoundaryTagBookmarks);

            // Must run before new continuous tags are started, so tags carried over from earlier
            // blocks are closed or reopened first.
            var previouslyNotEndedTagBookmarks = ContinueExportingContinuousTags(blockContainer);

            var exportedContinuousTagBookmarks = StartExportingContinuousTagsWrappingBlock(
                blockContainer,
                pairedBoundaryTagBookmarks);

            // Single-block tags open innermost to the block content, after the tags spanning
            // several blocks.
            StartExportingNonContinuousTagsWrappingSingleBlock(boundaryTagBookmarksAndTypes);

            exportBlock();

            // Reversed so the single-block tags close in the opposite order to how they were
            // opened, keeping the output properly nested.
            EndExportingNonContinuousTagsWrappingSingleBlock(boundaryTagBookmarksAndTypes.Reverse());

            /* Note: Continuous tags may wrap more than two blocks at a time, including other non-continuous tags. */
            EndExportingContinuousTagsIfNeeded(
                parentBlockContainer,
                isLastChildBlock,
                exportedContinuousTagBookmarks.Concat(previouslyNotEndedTagBookmarks));

            // Runs last, so a tag spanning several blocks that ends at this block closes outside
            // every tag opened for the block.
            EndExportingNonContinuousTagsWrappingSeveralBlocks(blockContainer);
        }

        /// <summary>
        /// Performs the opening half of ExportBlock and captures in the returned context everything
        /// ExportEndOfBlock needs to close the block.
        /// </summary>
        public BlockExportingContext ExportStartOfBlock(
            (Paragraph StartParagraph, Paragraph EndParagraph) boundaryParagraphs,
            object blockContainer,
            object parentBlockContainer,
            bool isLastChildBlock)
        {
            var startParagraph = boundaryParagraphs.StartParagraph;

            var boundaryTagBookmarksAndTypes = _boundaryAnnotationsFinder
                .GetBoundaryTagBookmarksHavingTextType(boundaryParagraphs);

            var nonPairedBoundaryTagBookmarks = boundaryTagBookmarksAndTypes
                .Where(x => !x.IsStart)
                .Select(x => x.TagBookmark)
                .ToReadOnly();

            var exportedNonPairedBoundaryTagBookmarks = StartExportingNonContinuousTagsWrappingSeveralBlocks(
                nonPairedBoundaryTagBookmarks,
                startParagraph,
                parentBlockContainer is TableCell);

            var pairedBoundaryTagBookmarks = nonPairedBoundaryTagBookmarks
                .Except(exportedNonPairedBoundaryTagBookmarks);

            var previouslyNotEndedTagBookmarks = ContinueExportingContinuousTags(blockContainer);

            var exportedContinuousTagBookmarks = StartExportingContinuousTagsWrappingBlock(
                blockContainer,
                pairedBoundaryTagBookmarks);

            StartExportingNonContinuousTagsWrappingSingleBlock(boundaryTagBookmarksAndTypes);

            // The boundary list is reversed here so ExportEndOfBlock closes single-block tags in
            // reverse opening order, just as ExportBlock does.
            return new BlockExportingContext(
                blockContainer,
                parentBlockContainer,
                isLastChildBlock,
                boundaryTagBookmarksAndTypes.Reverse(),
                exportedContinuousTagBookmarks.Concat(previouslyNotEndedTagBookmarks));
        }

        /// <summary>
        /// Closing half of the split export. The order of the three steps matches the end of
        /// ExportBlock.
        /// </summary>
        public void ExportEndOfBlock(BlockExportingContext blockExportingContext)
        {
            EndExportingNonContinuousTagsWrappingSingleBlock(blockExportingContext.BoundaryTagBookmarks);

            EndExportingContinuousTagsIfNeeded(
                blockExportingContext.ParentBlockContainer,
                blockExportingContext.IsLastChildBlock,
                blockExportingContext.NotClosedTagBookmarks);

            EndExportingNonContinuousTagsWrappingSeveralBlocks(blockExportingContext.BlockContainer);
        }

        /// <summary>
        /// For each valid bookmark, suppresses its in-stream start and end markers and hides it
        /// from iterator traversal before trying to open it. A context keyed by the validator's
        /// block container is pushed only when the start tag was written. That pushed context lets
        /// EndExportingNonContinuousTagsWrappingSeveralBlocks close the tag when that container is
        /// finished.
        /// </summary>
        private IEnumerable<Bookmark> StartExportingNonContinuousTagsWrappingSeveralBlocks(
            IEnumerable<Bookmark> nonPairedBoundaryTagBookmarks,
            Paragraph paragraph,
            bool isTableCell)
        {
            var validTagBookmarks = new List<Bookmark>();

            var locationResults = GetValidLocationResults(nonPairedBoundaryTagBookmarks, paragraph, isTableCell);

            foreach (var locationResult in locationResults)
            {
                /* Start and end tags need to be suppressed because Iterator.PopulateNext() maps
                 * paragraphs to inline IXbrl. */
                var suppressedTagId = locationResult.TagBookmark.GetTagAnchorId();
                // Suppression is recorded even when the start export below fails, so the tag is
                // not also emitted inline.
                _context.TagBookmarkStartIdsToIgnore.Add(suppressedTagId);
                _context.TagBookmarkEndIdsToIgnore.Add(suppressedTagId);
                _context.TagBookmarksIgnoredForIteratorTraversal.Add(locationResult.TagBookmark);

                var startTagExported = _tagAnnotationExporter.TryExportTagAnnotationRangeStart(locationResult.TagBookmark);

                if (startTagExported)
                    _context.PushNonContinuousTagContext(locationResult.BlockContainer, locationResult.TagBookmark);

                validTagBookmarks.Add(locationResult.TagBookmark);
            }

            return validTagBookmarks;
        }

        /// <summary>
        /// Materialized so each bookmark is validated once. Invalid results are dropped, and the
        /// BlockContainer of each valid result is later used as the push key.
        /// </summary>
        private IEnumerable<ValidationLocationResult> GetValidLocationResults(
            IEnumerable<Bookmark> tagBookmarks,
            Paragraph paragraph,
            bool isTableCell)
        {
            return tagBookmarks
                .Select(tb => _tagAnnotationLocationValidator.ValidateThatTagAnnotationWrapsSeveralBlocks(
                    tb,
                    paragraph,
                    isTableCell))
                .Where(r => r.IsValid)
                .ToReadOnly();
        }

        /// <summary>
        /// Walks the continuous tags already open from earlier blocks. A tag whose bookmark lies
        /// inside this block is ended here, together with the nested tags opened above it. Any
        /// other tag is moved onto this block and its start is written again if needed. The
        /// returned bookmarks are the ones still open after this block.
        /// </summary>
        private IEnumerable<Bookmark> ContinueExportingContinuousTags(object blockContainer)
        {
            var tagBookmarks = new List<Bookmark>();
            // A local copy of the nested-tag stack; entries are removed from it as tags close,
            // without changing the shared context.
            var tagBookmarksStack = _context.GetNestedTags().ToList();
            var tagExportingContexts = GetTagExportingContextsThatDoNotContainBlock(blockContainer);

            foreach (var tagContext in tagExportingContexts)
            {
                if (_blockContentService.DoesBlockContainTagBookmark(blockContainer, tagContext.TagBookmark))
                {
                    // Takes the entries before the tag's own id in the stack order, i.e. tags
                    // nested inside it. Example: stack [C, B, A] and closing A yields [C, B].
                    var nestedTagBookmarks = tagBookmarksStack
                        .TakeWhile(tb => tb.GetTagAnchorId() != tagContext.TagBookmark.GetTagAnchorId()).ToList();

                    tagBookmarksStack.RemoveRange(nestedTagBookmarks);

                    // Of the nested tags, only those with a continuous context get an end here.
                    foreach (var nestedTagContext in nestedTagBookmarks.Into(_context.FindContinuousTagContexts))
                    {
                        _tagAnnotationExporter.ExportContinuousTagEnd(nestedTagContext.TagBookmark);
                    }

                    // Clearing the container detaches the context from any block, which marks the
                    // tag as finished here.
                    tagContext.BlockContainer = null;
                    _tagAnnotationExporter.ExportContinuousTagEnd(tagContext.TagBookmark);
                }
                else
                {
                    // Re-binding the context to this block makes
                    // EndExportingContinuousTagsIfNeeded able to close the tag when this block is
                    // the last child.
                    tagContext.BlockContainer = blockContainer;
                    tagBookmarks.Add(tagContext.TagBookmark);

                    if (!_tagAnnotationExporter.WereStartTagsAlreadyExported(tagContext.TagBookmark))
                        _tagAnnotationExporter.ExportContinuousTagStart(tagContext.TagBookmark, true);
                }
            }

            return tagBookmarks;
        }

        /// <summary>
        /// Keeps contexts for which IsNestedBlock of the context's container and this block is
        /// false. Tags that end inside this block come first so they are closed before others are
        /// reopened. Ties are ordered by later NormalizedEnd first.
        /// </summary>
        private IEnumerable<TagExportingContext> GetTagExportingContextsThatDoNotContainBlock(object blockContainer)
        {
            return _context
                .GetContinuousTagContexts()
                .Where(c => !_blockContentService.IsNestedBlock(c.BlockContainer, blockContainer))
                .OrderByDescending(c => _blockContentService.DoesBlockContainTagBookmark(blockContainer, c.TagBookmark))
                .ThenByDescending(c => c.TagBookmark.NormalizedEnd);
        }

        /// <summary>
        /// Opens continuous tags starting at this block that extend beyond it. Only the start id is
        /// suppressed, not the end id. The result is reversed so that later callers close the tags
        /// in reverse opening order.
        /// </summary>
        private IEnumerable<Bookmark> StartExportingContinuousTagsWrappingBlock(
            object blockContainer,
            IEnumerable<Bookmark> tagBookmarks)
        {
            var exportedTagBookmarks = new List<Bookmark>();

            foreach (var tagBookmark in tagBookmarks)
            {
                /* Continuous tags which doesn't wrap blocks are handled inside IEC. */
                if (_blockContentService.DoesBlockContainTagBookmark(blockContainer, tagBookmark))
                    continue;

                // Suppression is added before the attempt, so it stays even if the start cannot be
                // exported.
                _context.TagBookmarkStartIdsToIgnore.Add(tagBookmark.GetTagAnchorId());

                if (_tagAnnotationExporter.TryExportTagAnnotationRangeStart(tagBookmark, areContinuousTags: true))
                {
                    _context.PushContinuousTagContext(blockContainer, tagBookmark);
                    exportedTagBookmarks.Add(tagBookmark);
                }
            }

            exportedTagBookmarks.Reverse();

            return exportedTagBookmarks;
        }

        /// <summary>
        /// Opens every IsStart boundary tag and suppresses its inline start and end markers and
        /// iterator traversal. The export result is not checked here.
        /// </summary>
        private void StartExportingNonContinuousTagsWrappingSingleBlock(
            IEnumerable<(Bookmark TagBookmark, bool IsStart)> boundaryTagBookmarks)
        {
            foreach (var startTagBookmarkAndType in boundaryTagBookmarks.Where(t => t.IsStart))
            {
                var startTagBookmark = startTagBookmarkAndType.TagBookmark;

                _tagAnnotationExporter.TryExportTagAnnotationRangeStart(startTagBookmark);

                var suppressedTagId = startTagBookmark.GetTagAnchorId();
                _context.TagBookmarkStartIdsToIgnore.Add(suppressedTagId);
                _context.TagBookmarkEndIdsToIgnore.Add(suppressedTagId);
                _context.TagBookmarksIgnoredForIteratorTraversal.Add(startTagBookmark);
            }
        }

        /// <summary>
        /// Writes a range end for each IsStart entry in the order given; callers pass the reversed
        /// list to get proper nesting.
        /// </summary>
        private void EndExportingNonContinuousTagsWrappingSingleBlock(
            IEnumerable<(Bookmark TagBookmark, bool IsStart)> boundaryTagBookmarks)
        {
            foreach (var startTagBookmarkAndType in boundaryTagBookmarks.Where(t => t.IsStart))
            {
                var startTagBookmark = startTagBookmarkAndType.TagBookmark;

                _tagAnnotationExporter.ExportTagAnnotationRangeEnd(startTagBookmark);
            }
        }

        /// <summary>
        /// Closes still-open continuous tags only when this block is the last child of a TableCell,
        /// Section or ListContainer. Example: the second of three paragraphs in a table cell
        /// returns early, so its tags stay open for the third.
        /// </summary>
        private void EndExportingContinuousTagsIfNeeded(
            object parentBlockContainer,
            bool isLastChildBlock,
            IEnumerable<Bookmark> notClosedTagBookmarks)
        {
            if (!(parentBlockContainer is TableCell && isLastChildBlock)
                && !(parentBlockContainer is Section && isLastChildBlock)
                && !(parentBlockContainer is ListContainer && isLastChildBlock))
                return;

            // Only bookmarks that still have a continuous context are closed; others in the list
            // are skipped.
            var tagExportingContexts = _context.FindContinuousTagContexts(notClosedTagBookmarks);

            foreach (var tagContext in tagExportingContexts)
            {
                _tagAnnotationExporter.ExportContinuousTagEnd(tagContext.TagBookmark);

                if (parentBlockContainer is ListContainer)
                    tagContext.BlockContainer = null; /* The end tags are repeated for each list item. */
            }
        }

        /// <summary>
        /// Closes the tags spanning several blocks whose context was bound to this exact block
        /// container (reference equality). Tags opened above each one in the nested stack are ended
        /// first. Each context is then popped and its range end written.
        /// </summary>
        private void EndExportingNonContinuousTagsWrappingSeveralBlocks(object blockContainer)
        {
            var tagBookmarksStack = _context.GetNestedTags().ToList();
            var exportedTagContexts = GetExportedTagContexts(blockContainer);

            foreach (var tagContext in exportedTagContexts)
            {
                // As in ContinueExportingContinuousTags, the entries before the tag's id in the
                // local stack copy are the tags nested inside it.
                var nestedTagBookmarks = tagBookmarksStack
                    .TakeWhile(tb => tb.GetTagAnchorId() != tagContext.TagBookmark.GetTagAnchorId()).ToList();

                foreach (var nestedTagBookmark in nestedTagBookmarks.ToList())
                {
                    _tagAnnotationExporter.ExportContinuousTagEnd(nestedTagBookmark);
                    tagBookmarksStack.Remove(nestedTagBookmark);
                }

                // Popping by anchor id removes the context, so the same tag is not closed again
                // for a later block.
                var startedTagContext = _context.PopNonContinuousTagContext(tagContext.TagBookmark.GetTagAnchorId());

                _tagAnnotationExporter.ExportTagAnnotationRangeEnd(startedTagContext.TagBookmark);
                tagBookmarksStack.Remove(startedTagContext.TagBookmark);
            }
        }

        /// <summary>
        /// Materialized before the caller's loop, which pops non-continuous contexts from the
        /// shared context while iterating.
        /// </summary>
        private IReadOnlyCollection<TagExportingContext> GetExportedTagContexts(object container)
        {
            return _context
                .GetNonContinuousTagContexts()
                .Where(c => c.BlockContainer == container)
                .ToReadOnly();
        }
    }
}

/*
 * Writes the opening and closing markup for the XBRL tags attached to a bookmark-delimited tag
 * anchor while a rich-text document is exported to inline XBRL. A range start collects the
 * anchor's visible, non-duplicated tags, pushes the bookmark onto the context's nested-tag stack
 * and registers a per-anchor exporter in the shared context. The matching range end pops the
 * bookmark, records continuous tag ids, closes the tags and drops the exporter. The continuous
 * start and end methods reopen and close tag parts through that registered exporter, so they need
 * a successful range start for the same anchor id first. Tags in continuous tag groups are split
 * into first, inner and last parts before they are handed to the exporter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Extensions;
using DevExpress.XtraRichEdit.Layout;
using DevExpress.XtraRichEdit.Model;
using EnsureThat;
using Data;
using Data.Enums;
using FormatProviders.Xbrl.Export.InlineXbrl.Extensions;
using FormatProviders.Xbrl.Export.InlineXbrl.Models;
using FormatProviders.Xbrl.Export.InlineXbrl.Styles;
using FormatProviders.Xbrl.Export.InlineXbrl.TagAnchorExporters;
using SuccincT.Options;
using MoreLinq;
using SuccincT.Functional;
using Tagging.Contracts;

namespace FormatProviders.Xbrl.Export.InlineXbrl
{
    internal sealed class TagAnnotationExporter : ITagAnnotationExporter
    {
        public TagAnnotationExporter(
            Func<DataType, IInlineXbrlExportingContext, ITagAnchorExporter> tagAnchorExporterFactory,
            IDuplicateFactsService duplicateFactsService,
            Func<InlineXbrlExportingContext, ISpanStyleDefinitionService> spanStyleDefinitionServiceFactory,
            InlineXbrlExportingContext context)
        {
            EnsureArg.IsNotNull(tagAnchorExporterFactory, nameof(tagAnchorExporterFactory));
            EnsureArg.IsNotNull(duplicateFactsService, nameof(duplicateFactsService));
            EnsureArg.IsNotNull(spanStyleDefinitionServiceFactory, nameof(spanStyleDefinitionServiceFactory));
            EnsureArg.IsNotNull(context, nameof(context));

            _tagAnchorExporterFactory = tagAnchorExporterFactory;
            _duplicateFactsService = duplicateFactsService;
            _spanStyleDefinitionService = spanStyleDefinitionServiceFactory(context);
            _context = context;
        }

        public bool TryExportTagAnnotationRangeStart(Bookmark tagBookmark, bool areContinuousTags)
        {
            // Without a row wrapper the span style container gets no per-row style function.
            return TryExportTagAnnotationRangeStart(tagBookmark, Option<RowWrapper>.None(), areContinuousTags);
        }

        /// <summary>
        /// Returns false and changes no context state when every tag on the anchor is hidden or
        /// filtered out as a duplicate; the later range end then finds no nested tag and returns
        /// early.
        /// </summary>
        public bool TryExportTagAnnotationRangeStart(Bookmark tagBookmark, Option<RowWrapper> rowWrapper, bool areContinuousTags)
        {
            string tagAnchorId = tagBookmark.GetTagAnchorId();
            IReadOnlyCollection<IXbrlTag> tags = GetTagsForExporting(tagAnchorId);

            if (!tags.Any())
            {
                return false;
            }

            // The push must happen before the matching ExportTagAnnotationRangeEnd, which treats
            // an anchor that is missing from the nested-tag stack as already handled and skips it.
            _context.PushNestedTag(tagBookmark);
            ITagAnchorExporter anchorExporter = CreateTagAnchorExporter(tagBookmark);
            ExportTagAnnotationRangeStart(anchorExporter, tagBookmark, tags, rowWrapper, areContinuousTags);
            // The exporter is registered under the anchor id so that later continuous-part,
            // range-end and WereStartTagsAlreadyExported calls can look it up.
            _context.AddAnchorExporter(tagAnchorId, anchorExporter);

            return true;
        }

        public void ExportTagAnnotationRangeEnd(Bookmark tagBookmark)
        {
            // True when no nested tag shares this anchor id, for example after a range start that
            // returned false; in that case there is no stack entry or exporter to close.
            if (WasAnchorContentProcessedAsSpan(tagBookmark))
            {
                return;
            }

            string tagAnchorId = tagBookmark.GetTagAnchorId();
            _context.PopNestedTag(tagAnchorId);
            ITagAnchorExporter anchorExporter = _context.FindAnchorExporter(tagAnchorId);
            // Continuous tag ids gathered by the exporter are saved to the context before the
            // exporter is ended and removed, because nothing keeps it afterwards.
            _context.TryAddOrUpdateContinuousTagIds(anchorExporter.GetTagIdsWithContinuousTagIds());
            anchorExporter.EndExportingTags();
            _context.RemoveAnchorExporter(tagAnchorId);
        }

        /// <summary>
        /// Needs a registered exporter for the anchor, so it only has meaning between a successful
        /// range start and its range end.
        /// </summary>
        public bool WereStartTagsAlreadyExported(Bookmark tagBookmark)
        {
            return _context.FindAnchorExporter(tagBookmark.GetTagAnchorId()).WereStartTagsAlreadyExported;
        }

        public void ExportContinuousTagStart(Bookmark tagBookmark, bool areContinuousTags)
        {
            string tagAnchorId = tagBookmark.GetTagAnchorId();
            ITagAnchorExporter anchorExporter = _context.FindAnchorExporter(tagAnchorId);

            // With areContinuousTags set, every tag part is reopened as a continuation; otherwise
            // each tag id is paired with whether its group marks it as continuous, and false when
            // it has no group.
            if (areContinuousTags)
            {
                anchorExporter.StartExportingContinuousTagParts(true);
            }
            else
            {
                IReadOnlyCollection<IXbrlTag> tags = GetTagsForExporting(tagAnchorId);
                anchorExporter.StartExportingContinuousTagParts(
                    GetTagIdsWithIsContinuationsTags(tags));
            }
        }

        public void ExportContinuousTagEnd(Bookmark tagBookmark)
        {
            ITagAnchorExporter anchorExporter = _context.FindAnchorExporter(tagBookmark.GetTagAnchorId());
            anchorExporter.EndExportingTags();
        }

        /// <summary>
        /// Visible tags first, then duplicate facts removed by the service against the whole
        /// document; the result is materialized so callers can test it for emptiness and enumerate
        /// it again.
        /// </summary>
        private IReadOnlyCollection<IXbrlTag> GetTagsForExporting(string tagAnchorId)
        {
            return GetNotHiddenTags(tagAnchorId)
                .Into(FilterOutDuplicatedFacts)
                .ToReadOnly();
        }

        private IEnumerable<IXbrlTag> GetNotHiddenTags(string anchorRef)
        {
            ITagAnchor tagAnchor = _context.Document.TagAnchors.Find(anchorRef);

            return _context.Document.XbrlTags
                .GetTags(tagAnchor.Tags)
                .Where(t => !t.IsHidden)
                .ToReadOnly();
        }

        private IEnumerable<IXbrlTag> FilterOutDuplicatedFacts(IEnumerable<IXbrlTag> tags)
        {
            // OfType drops any returned element that is not an IXbrlTag, nulls included.
            return _duplicateFactsService
                .FilterOutDuplicatedFacts(tags, _context.Document)
                .OfType<IXbrlTag>();
        }

        private ITagAnchorExporter CreateTagAnchorExporter(Bookmark tagBookmark)
        {
            // Expects DataTypesByTagBookmark to hold an entry for every exported tag bookmark.
            return _tagAnchorExporterFactory(_context.DataTypesByTagBookmark[tagBookmark], _context);
        }

        private void ExportTagAnnotationRangeStart(
            ITagAnchorExporter anchorExporter, Bookmark tagBookmark, IReadOnlyCollection<IXbrlTag> tags, Option<RowWrapper> rowWrapper, bool areContinuousTags)
        {
            TagSpanStyleContainer styleContainer = GetTagSpanStyleContainer(tagBookmark, rowWrapper);
            IReadOnlyCollection<(IXbrlTag, ContinuousTagGroup)> tagsWithTagGroups = GetTagsWithContinuousTagGroups(tags);

            // When no tag belongs to a continuous tag group, all tags are started together with
            // the caller's continuity flag.
            if (!tagsWithTagGroups.Any())
            {
                anchorExporter.StartExportingTags(tags, styleContainer, areContinuousTags);
            }
            else
            {
                ExportTagAnnotationRangeStart(anchorExporter, tags, tagsWithTagGroups, areContinuousTags, styleContainer);
            }
        }

        private TagSpanStyleContainer GetTagSpanStyleContainer(Bookmark tagBookmark, Option<RowWrapper> rowWrapper)
        {
            // Text data types get no span styling, and neither does a bookmark whose run range
            // holds no text run.
            DataType tagDataType = _context.DataTypesByTagBookmark[tagBookmark];

            if (tagDataType.IsTextType())
            {
                return TagSpanStyleContainer.Empty;
            }

            Paragraph startParagraph = tagBookmark.GetStartParagraph(_context.PieceTable);
            Option<TextRun> firstTextRun = TryGetFirstTextRun(tagBookmark);

            if (!firstTextRun.Match(out TextRun textRun))
            {
                return TagSpanStyleContainer.Empty;
            }

            var textRunDisplayStyleContainer = new TextRunStyleContainer(textRun, _context.DocumentModel);
            string spanClass = _spanStyleDefinitionService.GetSpanClass(startParagraph, textRunDisplayStyleContainer, textRunDisplayStyleContainer.FontSize);
            // An empty or whitespace class definition gives an empty class name and registers
            // nothing; otherwise the context's CSS class registry supplies a name using the given
            // prefix.
            string spanClassName =
                string.IsNullOrWhiteSpace(spanClass) ? String.Empty : _context.CssClasses.GetOrAddClassNameByClassDefinition(spanClass, "s");

            Option<TextRunStyleContainer> spanStyleContainer = Option<TextRunStyleContainer>.None();
            Option<Func<TextRunStyleContainer, string, string>> getCriteriaSpanStyle = Option<Func<TextRunStyleContainer, string, string>>.None();

            if (rowWrapper.Match(out RowWrapper rw))
            {
                spanStyleContainer = textRunDisplayStyleContainer.Some();
                // The box left offset is only considered when the tag opens the row; for example,
                // a row first position of 120 with a bookmark start of 120 gives true, and 118
                // gives false.
                bool shouldAddBoxLeftOffsetIfNeeded =
                    rw.Row.GetFirstPosition(_context.PieceTable).LogPosition == tagBookmark.NormalizedStart;
                // The function captures the row wrapper and the offset flag, so it is evaluated
                // later against whatever style container and text the anchor exporter passes in.
                getCriteriaSpanStyle = Option<Func<TextRunStyleContainer, string, string>>.Some(
                    (sc, text) => _spanStyleDefinitionService.GetSpanStyle(rw, sc, text, shouldAddBoxLeftOffsetIfNeeded));
            }

            return new TagSpanStyleContainer(spanClassName, spanStyleContainer, getCriteriaSpanStyle);
        }

        private Option<TextRun> TryGetFirstTextRun(Bookmark tagBookmark)
        {
            RunInfo interval = tagBookmark.Interval;

            // Scans from the bookmark's start run to its end run inclusive, skipping non-text
            // runs; a range with none yields None.
            for (RunIndex runIndex = interval.NormalizedStart.RunIndex; runIndex <= interval.NormalizedEnd.RunIndex; runIndex++)
            {
                if (_context.PieceTable.Runs[runIndex] is TextRun textRun)
                {
                    return textRun;
                }
            }

            return Option<TextRun>.None();
        }

        private IReadOnlyCollection<(IXbrlTag, ContinuousTagGroup)> GetTagsWithContinuousTagGroups(IEnumerable<IXbrlTag> tags)
        {
            // Keeps only the tags that have a continuous tag group, each paired with that group.
            return tags
                .Select(t => (t, TryFindContinuousTagGroup(t)))
                .Where(t => t.Item2 != null)
                .ToReadOnly();
        }

        private void ExportTagAnnotationRangeStart(
            ITagAnchorExporter anchorExporter,
            IEnumerable<IXbrlTag> tags,
            IReadOnlyCollection<(IXbrlTag, ContinuousTagGroup)> tagsWithTagGroups,
            bool areContinuousTags,
            TagSpanStyleContainer styleContainer)
        {
            // Tags without a group are started last, after all group parts.
            IReadOnlyCollection<IXbrlTag> restTags = tags.Except(tagsWithTagGroups.Select(t => t.Item1)).ToReadOnly();
            // DistinctBy keeps the first entry for each group, so when several tags on this anchor
            // share a group, only the first of them decides that group's role.
            IReadOnlyCollection<(IXbrlTag tag, ContinuousTagGroup group)> groups = tagsWithTagGroups.DistinctBy(t => t.Item2).ToReadOnly();

            IReadOnlyCollection<(IXbrlTag tag, ContinuousTagGroup group)> firstGroups =
                groups.Where(t => t.group.IsFirstTag(t.tag)).ToReadOnly();
            // A tag that is both first and last in its group, as in a one-part group, counts only
            // as first, because this filter excludes first tags.
            IReadOnlyCollection<(IXbrlTag tag, ContinuousTagGroup group)> lastGroups =
                groups.Where(t => t.group.IsLastTag(t.tag) && !t.group.IsFirstTag(t.tag)).ToReadOnly();
            // Inner groups are those whose tag is neither first nor last in its group.
            IReadOnlyCollection<(IXbrlTag tag, ContinuousTagGroup group)> innerGroups = groups.Except(firstGroups).Except(lastGroups).ToReadOnly();

            // Only the last parts and the ungrouped tags take the caller's flag; first and inner
            // parts are always exported as continuous.
            anchorExporter.StartExportingTags(firstGroups.Select(t => t.tag), styleContainer, true);
            anchorExporter.StartExportingContinuousTagParts(GetTagIdsWithContinuousTagIds(innerGroups), true);
            anchorExporter.StartExportingContinuousTagParts(GetTagIdsWithContinuousTagIds(lastGroups), areContinuousTags);
            anchorExporter.StartExportingTags(restTags, styleContainer, areContinuousTags);
        }

        private IEnumerable<(string tagId, string continuousTagId)> GetTagIdsWithContinuousTagIds(
            IEnumerable<(IXbrlTag tag, ContinuousTagGroup group)> tagsWithContinuousTagGroups)
        {
            // Each pair carries the tag id and the continuous tag id that the context has recorded
            // for its group.
            return tagsWithContinuousTagGroups
                .Select(t => (t.tag.Id, _context.FindContinuousTagId(t.group.Id)));
        }

        private bool WasAnchorContentProcessedAsSpan(Bookmark tagBookmark)
        {
            // All over an empty nested-tag stack is true, so with nothing pushed every range end
            // returns early.
            return _context.GetNestedTags().All(tb => tb.GetTagAnchorId() != tagBookmark.GetTagAnchorId());
        }

        private IEnumerable<(string tagId, bool isContinuous)> GetTagIdsWithIsContinuationsTags(IEnumerable<IXbrlTag> tags)
        {
            return tags
                .Select(t => (t.Id, TryFindContinuousTagGroup(t)?.IsContinuousTag(t) ?? false));
        }

        /// <summary>
        /// Returns null when the tag belongs to no continuous group; callers filter or null-check
        /// on that.
        /// </summary>
        private ContinuousTagGroup TryFindContinuousTagGroup(IXbrlTag tag)
        {
            return _context.ContinuousTagGroupContainer.TryFindContinuousTagGroup(tag.Id);
        }

        private readonly Func<DataType, IInlineXbrlExportingContext, ITagAnchorExporter> _tagAnchorExporterFactory;
        private readonly IDuplicateFactsService _duplicateFactsService;
        private readonly ISpanStyleDefinitionService _spanStyleDefinitionService;
        /// <summary>
        /// Shared exporting state: the nested-tag stack, registered anchor exporters, continuous
        /// tag ids, data types and CSS classes.
        /// </summary>
        private readonly InlineXbrlExportingContext _context;
    }
}

/*
 * Writes the start and end of inline XBRL tag annotations around bookmarked ranges, handing the
 * markup to a per-anchor ITagAnchorExporter chosen by the bookmark's data type. A range start
 * filters the anchor's tags, records the bookmark as a nested tag in the shared context and
 * registers the exporter under the anchor id. A range end removes that nested tag, passes
 * continuous tag ids to the context, ends the exporter and unregisters it. End and continuation
 * calls look up the exporter through the context, so they depend on an earlier successful start
 * for the same anchor. Tags in continuous tag groups are split into first, middle and last parts
 * so that their later pieces are written as continuations.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using Common.Extensions;
using Data;
using Data.Enums;
using DevExpress.XtraRichEdit.Model;
using DevExpress.XtraRichEdit.Model.History;
using EnsureThat;
using FormatProviders.Xbrl.Export.InlineXbrl.Extensions;
using FormatProviders.Xbrl.Export.InlineXbrl.Models;
using FormatProviders.Xbrl.Export.InlineXbrl.Styles;
using FormatProviders.Xbrl.Export.InlineXbrl.TagAnchorExporters;
using MoreLinq;
using SuccincT.Options;
using Tagging.Contracts;
using SuccincT.Functional;

namespace FormatProviders.Xbrl.Export.InlineXbrl
{
   internal sealed class LegacyTagAnnotationExporter : ILegacyTagAnnotationExporter
   {
      private readonly Func<DataType, IInlineXbrlExportingContext, ITagAnchorExporter> _tagAnchorExporterFactory;
      private readonly IDuplicateFactsService _duplicateFactsService;
      private readonly ILegacySpanStyleDefinitionService _spanStyleDefinitionService;
      private readonly LegacyInlineXbrlExportingContext _context;

      public LegacyTagAnnotationExporter(
         Func<DataType, IInlineXbrlExportingContext, ITagAnchorExporter> tagAnchorExporterFactory,
         IDuplicateFactsService duplicateFactsService,
         ILegacySpanStyleDefinitionService spanStyleDefinitionService,
         LegacyInlineXbrlExportingContext context)
      {
         Ensure.That(tagAnchorExporterFactory, nameof(tagAnchorExporterFactory)).IsNotNull();
         Ensure.That(duplicateFactsService, nameof(duplicateFactsService)).IsNotNull();
         Ensure.That(spanStyleDefinitionService, nameof(spanStyleDefinitionService)).IsNotNull();
         Ensure.That(context, nameof(context)).IsNotNull();
         _tagAnchorExporterFactory = tagAnchorExporterFactory;
         _duplicateFactsService = duplicateFactsService;
         _spanStyleDefinitionService = spanStyleDefinitionService;
         _context = context;
      }

      /// <summary>
      /// Returns false without changing the context when every tag of the anchor is hidden or a
      /// duplicate fact; no exporter is then registered for this anchor.
      /// </summary>
      public bool TryExportTagAnnotationRangeStart(Bookmark tagBookmark, bool areContinuousTags)
      {
         var tagAnchorId = tagBookmark.GetTagAnchorId();
         var tagsForExporting = GetTagsForExporting(tagAnchorId);
         if (!tagsForExporting.Any())
         {
            return false;
         }

         _context.PushNestedTag(tagBookmark);
         var anchorExporter = CreateTagAnchorExporter(tagBookmark);
         ExportTagAnnotationRangeStart(anchorExporter, tagBookmark, tagsForExporting, areContinuousTags);
         _context.AddAnchorExporter(tagAnchorId, anchorExporter);
         return true;
      }

      public void ExportTagAnnotationRangeEnd(Bookmark tagBookmark)
      {
         // When no nested tag in the context has this anchor id, the start was never recorded
         // here, so there is no exporter to close.
         if (WasAnchorContentProcessedAsSpan(tagBookmark))
         {
            return;
         }

         var tagAnchorId = tagBookmark.GetTagAnchorId();
         _context.PopNestedTag(tagAnchorId);
         var anchorExporter = _context.FindAnchorExporter(tagAnchorId);
         // The continuous tag ids are handed to the context before the exporter is ended and
         // removed, because the exporter can no longer be found afterwards.
         _context.TryAddOrUpdateContinuousTagIds(anchorExporter.GetTagIdsWithContinuousTagIds());
         anchorExporter.EndExportingTags();
         _context.RemoveAnchorExporter(tagAnchorId);
      }

      public bool WereStartTagsAlreadyExported(Bookmark tagBookmark)
      {
         return _context
            .FindAnchorExporter(tagBookmark.GetTagAnchorId())
            .WereStartTagsAlreadyExported;
      }

      /// <summary>
      /// When areContinuousTags is true, every part starts as a continuation. Otherwise each tag is
      /// flagged only if its group reports it as a continuous tag, and a tag with no group counts
      /// as false.
      /// </summary>
      public void ExportContinuousTagStart(Bookmark tagBookmark, bool areContinuousTags)
      {
         var tagAnchorId = tagBookmark.GetTagAnchorId();
         var anchorExporter = _context.FindAnchorExporter(tagAnchorId);
         if (areContinuousTags)
         {
            anchorExporter.StartExportingContinuousTagParts(areContinuousTags: true);
            return;
         }

         var tags = GetTagsForExporting(tagAnchorId);
         anchorExporter.StartExportingContinuousTagParts(GetTagIdsWithIsContinuationsTags(tags));
      }

      public void ExportContinuousTagEnd(Bookmark tagBookmark)
      {
         var anchorExporter = _context.FindAnchorExporter(tagBookmark.GetTagAnchorId());
         anchorExporter.EndExportingTags();
      }

      /// <summary>
      /// Hidden tags are dropped first and duplicate facts second. The result is materialized so
      /// that Any() and the later enumerations do not run the filters again.
      /// </summary>
      private IReadOnlyCollection<IXbrlTag> GetTagsForExporting(string tagAnchorId)
      {
         return GetNotHiddenTags(tagAnchorId)
            .Into(FilterOutDuplicatedFacts)
            .ToReadOnly();
      }

      private IEnumerable<IXbrlTag> GetNotHiddenTags(string anchorRef)
      {
         // The anchor found for this id is used without a null check, so the id must exist in the
         // document's TagAnchors.
         var tagAnchor = _context.Document.TagAnchors.Find(anchorRef);
         return _context.Document.XbrlTags.GetTags(tagAnchor.Tags).Where(t => !t.IsHidden).ToReadOnly();
      }

      private IEnumerable<IXbrlTag> FilterOutDuplicatedFacts(IEnumerable<IXbrlTag> tags)
      {
         // OfType narrows the service's result back to IXbrlTag and drops any items of another
         // type.
         return _duplicateFactsService
            .FilterOutDuplicatedFacts(tags, _context.Document)
            .OfType<IXbrlTag>();
      }

      private ITagAnchorExporter CreateTagAnchorExporter(Bookmark tagBookmark)
      {
         // The bookmark must be a key in DataTypesByTagBookmark; its data type selects which
         // exporter the factory builds.
         return _tagAnchorExporterFactory(_context.DataTypesByTagBookmark[tagBookmark], _context);
      }

      private void ExportTagAnnotationRangeStart(
         ITagAnchorExporter anchorExporter,
         Bookmark tagBookmark,
         IReadOnlyCollection<IXbrlTag> tags,
         bool areContinuousTags)
      {
         var styleContainer = GetTagSpanStyleContainer(tagBookmark);
         var tagsWithTagGroups = GetTagsWithContinuousTagGroups(tags);
         // When none of the tags belongs to a continuous group, they all start as ordinary tags
         // with the caller's flag.
         if (!tagsWithTagGroups.Any())
         {
            anchorExporter.StartExportingTags(tags, styleContainer, areContinuousTags);
            return;
         }

         ExportTagAnnotationRangeStart(anchorExporter, tags, tagsWithTagGroups, areContinuousTags, styleContainer);
      }

      private TagSpanStyleContainer GetTagSpanStyleContainer(Bookmark tagBookmark)
      {
         // Text-type data gets no span class at all.
         if (_context.DataTypesByTagBookmark[tagBookmark].IsTextType())
         {
            return TagSpanStyleContainer.Empty;
         }

         var paragraph = tagBookmark.GetStartParagraph(_context.PieceTable);
         Option<TextRun> firstTextRun = TryGetFirstTextRun(tagBookmark);
         TextRun textRun;
         if (!firstTextRun.Match(out textRun)) // in cases when hidden run is the last run exportTagAnnotationRangeStart gets called before exportRun, hidden are not processed there. That's why this check is added
         {
            return TagSpanStyleContainer.Empty;
         }

         var textRunStyleContainer = new TextRunStyleContainer(textRun, _context.PieceTable.DocumentModel);
         var spanClassDefinition = _spanStyleDefinitionService.GetSpanStyle(paragraph, textRunStyleContainer);
         // A blank style definition produces an empty class name. Otherwise the repository reuses
         // the class name already stored for that definition or adds a new one, using the "s"
         // argument.
         return TagSpanStyleContainer.Create(string.IsNullOrWhiteSpace(spanClassDefinition)
            ? string.Empty
            : _context.CssClassesRepository.GetOrAddClassNameByClassDefinition(spanClassDefinition, "s"));
      }

      private Option<TextRun> TryGetFirstTextRun(Bookmark tagBookmark)
      {
         var contentInterval = tagBookmark.Interval;
         // Scans from the start run to the end run inclusive and returns the first TextRun,
         // skipping runs of other kinds. It returns None when the range holds no text run.
         for (var i = contentInterval.NormalizedStart.RunIndex; i <= contentInterval.NormalizedEnd.RunIndex; i++)
         {
            var textRun = _context.PieceTable.Runs[i] as TextRun;
            if (textRun != null)
            {
               return textRun;
            }
         }

         return Option<TextRun>.None();
      }

      private IReadOnlyCollection<(IXbrlTag tag, ContinuousTagGroup group)> GetTagsWithContinuousTagGroups(IEnumerable<IXbrlTag> tags)
      {
         // Pairs each tag with its continuous group and drops tags that have none, so every pair
         // returned has a non-null group.
         return tags
            .Select(t => (tag: t, group: TryFindContinuousTagGroup(t)))
            .Where(t => t.group != null)
            .ToReadOnly();
      }

      private void ExportTagAnnotationRangeStart(
         ITagAnchorExporter anchorExporter,
         IEnumerable<IXbrlTag> tags,
         IReadOnlyCollection<(IXbrlTag tag, ContinuousTagGroup group)> tagsWithTagGroups,
         bool areContinuousTags,
         TagSpanStyleContainer styleContainer)
      {
         // Only one pair is kept per group: the first in enumeration order. Any other tag of the
         // same group falls into none of the lists, not even nonContinuousTags.
         var nonContinuousTags = tags.Except(tagsWithTagGroups.Select(t => t.tag)).ToReadOnly();
         var tagsGroupedContainsNotEmptyTags = tagsWithTagGroups.DistinctBy(t => t.group).ToReadOnly();
         // A tag that is both first and last (a one-tag group) counts as first, because the last
         // list excludes first tags. Example: for a group t1, t2, t3, an anchor holding t1 starts
         // it, t2 is a middle part and t3 is the last part.
         var firstInContinuousTagGroup = tagsGroupedContainsNotEmptyTags.Where(t => t.group.IsFirstTag(t.tag)).ToReadOnly();
         var lastInContinuousTagGroup = tagsGroupedContainsNotEmptyTags.Where(t => t.group.IsLastTag(t.tag) && !t.group.IsFirstTag(t.tag)).ToReadOnly();
         var middleInContinuousTagGroup = tagsGroupedContainsNotEmptyTags.Except(firstInContinuousTagGroup).Except(lastInContinuousTagGroup).ToReadOnly();

         anchorExporter.StartExportingTags(firstInContinuousTagGroup.Select(t => t.tag), styleContainer, true);
         // Middle parts are always started as continuations. Last parts take the caller's flag,
         // and first tags are always started with true.
         anchorExporter.StartExportingContinuousTagParts(GetTagIdsWithContinuousTagIds(middleInContinuousTagGroup), areContinuousTags: true);
         anchorExporter.StartExportingContinuousTagParts(GetTagIdsWithContinuousTagIds(lastInContinuousTagGroup), areContinuousTags);
         anchorExporter.StartExportingTags(nonContinuousTags, styleContainer, areContinuousTags);
      }

      private IEnumerable<(string tagId, string continuousTagId)> GetTagIdsWithContinuousTagIds(IEnumerable<(IXbrlTag tag, ContinuousTagGroup group)> tagsWithContinuousTagGroups)
      {
         // Pairs each tag id with the continuous tag id that the context holds for the tag's
         // group.
         return tagsWithContinuousTagGroups.Select(t => (t.tag.Id, _context.FindContinuousTagId(t.group.Id)));
      }

      private bool WasAnchorContentProcessedAsSpan(Bookmark tagBookmark)
      {
         // All returns true when there are no nested tags, so an end call with an empty nested set
         // is also skipped.
         return _context.GetNestedTags().All(tb => tb.GetTagAnchorId() != tagBookmark.GetTagAnchorId());
      }

      private IEnumerable<(string tagId, bool isContinuationTag)> GetTagIdsWithIsContinuationsTags(IEnumerable<IXbrlTag> tags)
      {
         return tags.Select(t => (t.Id, TryFindContinuousTagGroup(t)?.IsContinuousTag(t) ?? false));
      }

      private ContinuousTagGroup TryFindContinuousTagGroup(IXbrlTag tag)
      {
         // Returns null for a tag that is in no group; the callers check for null.
         return _context.ContinuousTagGroupContainer.TryFindContinuousTagGroup(tag.Id);
      }
   }
}

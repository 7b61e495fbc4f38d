/*
 * Turns the editor selection into SplitTagData containers, one per piece of text to tag. One entry
 * point builds a single container from the current segment's selection. The complex-selection
 * entry point splits a selection around tables: one container per selected cell, plus one for each
 * stretch of text before, between or after tables. Each container's text comes from the
 * clarification service and its range is trimmed, except for text-block ranges ending in a table
 * cell. The ref isCurrentPeriod flag is shared by all containers of a call and flips after each
 * result that requires tagging.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.DevExpressExtensions;
using Data;
using Data.Enums;
using Data.Interfaces;
using DevExpress.XtraRichEdit.API.Native;
using DevExpress.XtraRichEdit.API.Native.Implementation;
using EnsureThat;
using Tagging.Contracts;
using Services.Contracts.CurrentDocument;
using SuccincT.Options;

namespace Tagging
{
    internal sealed class TaggingPreparationService : ITaggingPreparationService
    {
        private readonly ICurrentDocumentService _currentDocumentService;
        private readonly ITagValueLocationClarificationService _tagValueClarificationService;
        private readonly ITrimDocumentRangeService _trimDocumentRangeService;

        public TaggingPreparationService(
            ICurrentDocumentService currentDocumentService,
            ITagValueLocationClarificationService tagValueClarificationService,
            ITrimDocumentRangeService trimDocumentRangeService)
        {
            Ensure.That(currentDocumentService, nameof(currentDocumentService)).IsNotNull();
            Ensure.That(tagValueClarificationService, nameof(tagValueClarificationService)).IsNotNull();
            Ensure.That(trimDocumentRangeService, nameof(trimDocumentRangeService)).IsNotNull();

            _currentDocumentService = currentDocumentService;
            _tagValueClarificationService = tagValueClarificationService;
            _trimDocumentRangeService = trimDocumentRangeService;
        }

        /// <summary>
        /// Works on the new content of the current segment. For text-block items, a multi-range or
        /// table-edge selection is merged first by GetDocumentRangeToTag. Returns null when the
        /// clarification service finds no text.
        /// </summary>
        public SplitTagData GetTagDataContainer(TaggingPreparationContext context, ref bool isCurrentPeriod)
        {
            var document = _currentDocumentService.CurrentDocument.CurrentSegment.NewContent;
            var documentRangeToTag = GetDocumentRangeToTag(context, document);

            return GetTagDataContainer(
                document,
                documentRangeToTag.NormalizedStart,
                documentRangeToTag.NormalizedEnd,
                Option<string>.None(),
                context,
                ref isCurrentPeriod);
        }

        /// <summary>
        /// Any type other than a text-block item is split when there are several selections, when
        /// either selection end sits in a table cell, or when the selection overlaps a table.
        /// </summary>
        public bool ShouldConvertMultipleSelectionToSplitTagDataContainers(Document document, TaggingPreparationContext context)
        {
            return context.SelectedNodeType != "nonnum:textBlockItemType" &&
                   (document.Selections.Count > 1 ||
                    document.Tables.GetTableCell(document.Selection.Start) != null ||
                    document.Tables.GetTableCell(document.Selection.End) != null ||
                    document.Tables.Get(document.Selection).Any());
        }

        /// <summary>
        /// Dispatches three ways: a selection within one table gives one container per cell; a
        /// selection whose table edges need splitting goes to ProcessComplexSelection; anything
        /// else becomes a single container over the whole selection.
        /// </summary>
        public IEnumerable<SplitTagData> ProcessComplexSelectionRange(
            Document document, NativeDocumentRange selection, TaggingPreparationContext context,
            Option<string> tagAnchorName, ref bool isCurrentPeriod)
        {
            var tagDataContainers = new List<SplitTagData>();
            if (IsSelectionInsideTable(document, selection))
            {
                // IsSelectionInsideTable is only true when the start lies in a cell, so
                // GetTableCell returns a cell here.
                var selectionTable = document.Tables.GetTableCell(selection.NormalizedStart).Table;
                tagDataContainers.AddRange(ProcessSelectionInsideTable(
                    document, selectionTable, selection, tagAnchorName, context, ref isCurrentPeriod));
            }
            else if (ShouldInsertTagsInEachPossiblePosition(context, document, selection))
            {
                tagDataContainers.AddRange(
                    ProcessComplexSelection(document, selection, tagAnchorName, context, ref isCurrentPeriod));
            }
            else
            {
                tagDataContainers.Add(
                    GetTagDataContainer(
                        document,
                        selection.NormalizedStart,
                        selection.NormalizedEnd,
                        tagAnchorName,
                        context,
                        ref isCurrentPeriod));
            }

            return tagDataContainers;
        }

        private NativeDocumentRange GetDocumentRangeToTag(TaggingPreparationContext context, Document document)
        {
            var orderedRanges = document.GetOrderedSelectionRanges();

            DocumentRange initialDocumentRange;

            // The plain selection is used for non-text-block types, and for text-block selections
            // with no range edge in a table.
            if (context.SelectedNodeType != "nonnum:textBlockItemType" ||
                !orderedRanges.Any(s => IsSelectionEdgeInsideTable(document, s)))
            {
                initialDocumentRange = document.Selection;
            }
            else
            {
                // Merges all ranges into one, from the first range's start to the last range's
                // end. When that end is in a table cell, the range is stretched to the cell's end
                // so the whole cell is included. Example: start 10 and end 25 inside a cell ending
                // at 40 give a length of 40 - 10 = 30.
                NativeDocumentRange GetMergedSelectionRange(
                    Document d,
                    IList<NativeDocumentRange> orderedSelectionRanges)
                {
                    var start = orderedSelectionRanges.First().NormalizedStart;
                    var end = orderedSelectionRanges.Last().NormalizedEnd;

                    // A single range that starts and ends in the same cell, or lies wholly outside
                    // tables where both lookups are null, is kept as the raw selection.
                    if (orderedSelectionRanges.Count == 1 && d.Tables.GetTableCell(end) == d.Tables.GetTableCell(start))
                    {
                        return (NativeDocumentRange) d.Selection;
                    }

                    var cell = d.TryGetTableCell(end.ToInt());

                    var length = cell == null
                        ? end.ToInt() - start.ToInt()
                        : cell.Range.End.ToInt() - start.ToInt();
                    return (NativeDocumentRange) d.CreateRange(start, length);
                }

                initialDocumentRange = GetMergedSelectionRange(document, orderedRanges);
            }

            return TrimRange(context, initialDocumentRange, document);
        }

        /// <summary>
        /// Text-block ranges whose end lies in a table cell of the current sub-document are
        /// returned untrimmed, so the cell's contents stay whole. Every other range goes through
        /// the trim service.
        /// </summary>
        private NativeDocumentRange TrimRange(TaggingPreparationContext context, DocumentRange range, Document document)
        {
            return context.SelectedNodeType == "nonnum:textBlockItemType" &&
                   document.GetFromCurrentSubDocument(sd => sd.TryGetTableCell(range.End.ToInt()) != null)
                ? (NativeDocumentRange) range
                : _trimDocumentRangeService.TrimRange(range, document);
        }

        private static bool IsSelectionInsideTable(Document document, NativeDocumentRange selection)
        {
            // A selection counts as inside when the table holding its start also contains its end.
            // The second check also accepts an end lying exactly on that table's end position.
            return (document.Tables.GetTableCell(selection.NormalizedStart)?.Table.Range.Contains(selection.NormalizedEnd) ?? false)
                || document.Tables.GetTableCell(selection.NormalizedStart)?.Table.Range.End == selection.NormalizedEnd;
        }

        private static bool IsSelectionEdgeInsideTable(Document document, NativeDocumentRange selection)
        {
            // The character just before the end is checked as well, because the end position
            // itself may sit just past a cell. The > 0 guard keeps that position from going
            // negative.
            return document.Tables.GetTableCell(selection.NormalizedStart) != null
                || document.Tables.GetTableCell(selection.NormalizedEnd) != null
                || selection.NormalizedEnd.ToInt() > 0
                && document.Tables.GetTableCell(document.CreatePosition(selection.NormalizedEnd.ToInt() - 1)) != null;
        }

        private IEnumerable<SplitTagData> ProcessSelectionInsideTable(Document document, Table selectedTable,
            NativeDocumentRange selection, Option<string> tagAnchorName, TaggingPreparationContext context, ref bool isCurrentPeriod)
        {
            const int SingleCellLength = 1;

            var tagDataContainers = new List<SplitTagData>();

            // Cells are chosen by whether the selection contains their start. A cell that begins
            // before the selection's start is left out, even if the selection covers part of it.
            IReadOnlyCollection<TableCell> cells = new List<TableCell>(selectedTable.Rows
                .SelectMany(r => r.Cells)
                .Where(c => selection.Contains(c.Range.Start)));

            // With fewer than two cells there is one container. If the selection is exactly one
            // character longer than the single cell's content, the content range is used instead.
            // Example: content length 5 and selection length 6 use the content range. With no
            // cells the lookup is null, so the selection is used.
            if (cells.Count < 2)
            {
                NativeDocumentRange cellContentRange =
                    (NativeDocumentRange) cells.FirstOrDefault()?.ContentRange;

                NativeDocumentRange range = TrimRange(context,
                    cellContentRange?.Length == selection.Length - SingleCellLength
                        ? cellContentRange
                        : selection,
                    document);

                tagDataContainers.Add(
                    GetTagDataContainer(
                        document,
                        range.NormalizedStart,
                        range.NormalizedEnd,
                        tagAnchorName,
                        context,
                        ref isCurrentPeriod,
                        true,
                        cells.FirstOrDefault()));
            }
            else
            {
                foreach (var cell in cells)
                {
                    // This depends only on the selection, not on the cell, so every cell in one
                    // call gets the same value.
                    var shouldInsertDescription = ShouldInsertDescription(context, document, selection);

                    // Each cell's content range is trimmed on its own, and the cell is passed on
                    // to the clarification service.
                    var range = TrimRange(context, cell.ContentRange, document);

                    tagDataContainers.Add(
                        GetTagDataContainer(
                            document,
                            range.Start,
                            range.End,
                            tagAnchorName,
                            context,
                            ref isCurrentPeriod,
                            true,
                            cell,
                            shouldInsertDescription));
                }
            }

            return tagDataContainers;
        }

        private static bool ShouldInsertDescription(
            TaggingPreparationContext context, Document document, NativeDocumentRange selection)
        {
            switch (context.TaggingOperation)
            {
                case TaggingOperation.AddTag:
                case TaggingOperation.AddTags:
                case TaggingOperation.ChangeTagAndPeriod:
                    // A description is added only when the selection includes the start of the
                    // first cell in its starting row. A selection starting outside a table covers
                    // whole rows from the table's start, so it gets a description.
                    var startCell = document.Tables.GetTableCell(selection.NormalizedStart);
                    return startCell == null || selection.Contains(
                        startCell.Row.FirstCell.Range.Start);

                // Replacing a value, and any operation not listed above, never inserts a
                // description.
                case TaggingOperation.ReplaceTagValue:
                default:
                    return false;
            }
        }

        private static bool ShouldInsertTagsInEachPossiblePosition(
            TaggingPreparationContext context, Document document, NativeDocumentRange selection)
        {
            var startTable = document.Tables.GetTableCell(selection.NormalizedStart)?.Table;
            var endTable = document.Tables.GetTableCell(selection.NormalizedEnd)?.Table;

            // Splitting applies only to non-text-block nodes when a table touches either end. It
            // happens when the ends lie in different tables, or one end lies outside any table, or
            // when a table overlapping the selection ends exactly at the selection's end.
            if (endTable != null || startTable != null)
            {
                if (context.SelectedNode.Type != "nonnum:textBlockItemType")
                {
                    return startTable != endTable ||
                           document.Tables.Get(selection).Any(t => t.Range.End == selection.NormalizedEnd);
                }
            }

            return false;
        }

        private IEnumerable<SplitTagData> ProcessComplexSelection(Document document, NativeDocumentRange selection,
            Option<string> tagAnchorName, TaggingPreparationContext context, ref bool isCurrentPeriod)
        {
            var containers = new List<SplitTagData>();
            // Takes the tables whose start or end falls inside the selection, or which share the
            // selection's start or end.
            var tables = document.Tables
                .Where(t => selection.Contains(t.Range.Start) || selection.Contains(t.Range.End) ||
                       selection.NormalizedStart == t.Range.Start || selection.NormalizedEnd == t.Range.End)
                .ToList();

            for (int i = 0; i < tables.Count; i++)
            {
                // Text between the selection's start and the first table becomes its own
                // container.
                if (i == 0 && tables[i].Range.Start > selection.NormalizedStart)
                {
                    containers.Add(
                        GetTagDataContainer(document, selection.NormalizedStart, tables[i].Range.Start, tagAnchorName,
                            context,
                            ref isCurrentPeriod));
                }

                // Each table is given the full selection, so only the cells whose start the
                // selection contains are tagged.
                containers.AddRange(
                    ProcessSelectionInsideTable(document, tables[i], selection, tagAnchorName, context, ref isCurrentPeriod));

                if (i < tables.Count - 1)
                {
                    // The gap runs from this table's end to the next table's start. Example: an
                    // end at 50 and a next start at 80 give a 30-character range.
                    var range = document.CreateRange(tables[i].Range.End,
                        tables[i + 1].Range.Start.ToInt() - tables[i].Range.End.ToInt());

                    containers.Add(
                        GetTagDataContainer(document, range.Start, range.End, tagAnchorName, context, ref isCurrentPeriod));
                }
                else if (tables[i].Range.End < selection.NormalizedEnd)
                {
                    // After the last table, any trailing text up to the selection's end becomes a
                    // final container.
                    containers.Add(
                        GetTagDataContainer(document, tables[i].Range.End, selection.NormalizedEnd, tagAnchorName,
                            context, ref isCurrentPeriod));
                }
            }

            return containers;
        }

        private SplitTagData GetTagDataContainer(
            Document document,
            DocumentPosition startPosition,
            DocumentPosition endPosition,
            Option<string> tagAnchorName,
            TaggingPreparationContext context,
            ref bool isCurrentPeriod,
            bool isPositionInsideTable = false,
            TableCell cell = null,
            bool shouldInsertDescription = false)
        {
            // Returns null when the clarification service yields no result.
            var result = _tagValueClarificationService.GetSelectedRangeText(
                document, startPosition, endPosition, context, cell, shouldInsertDescription);

            if (result == null)
            {
                return null;
            }

            // The category is read before the flip. Example: starting with true, two results that
            // require tagging get current and then previous, which leaves the flag true again.
            var category = GetCategory(context, isCurrentPeriod);

            if (result.RequiresTagging)
            {
                isCurrentPeriod = !isCurrentPeriod;
            }

            // The final range comes from the clarification result's start and tagging length, not
            // from the positions passed in, and it is trimmed again.
            NativeDocumentRange range = TrimRange(
                context,
                document.CreateRange(result.StartPosition, result.TaggingRangeLength),
                document);

            return new SplitTagData(
                result, range.Start, range.End, tagAnchorName, context.DataType,
                category, isPositionInsideTable, context.SelectedNode.Name);
        }

        /// <summary>
        /// Only AddTags and ChangeTagAndPeriod carry a period category; every other operation gets
        /// an empty string.
        /// </summary>
        private static string GetCategory(TaggingPreparationContext context, bool isCurrentPeriod)
        {
            switch (context.TaggingOperation)
            {
                case TaggingOperation.AddTags:
                case TaggingOperation.ChangeTagAndPeriod:
                {
                    return isCurrentPeriod ?
                            context.PeriodCategoryCurrentPeriod :
                            context.PeriodCategoryPreviousPeriod;
                }
                default:
                    return string.Empty;
            }
        }
    }
}

/*
 * Removes suppressed table rows and columns, or whole tables, from assembled content. ProcessImpl
 * builds a lookup of the source document's content suppression rules by Id, then walks every table
 * inside one UpdateDocument call. For each table, the suppression bookmarks of the matching type
 * inside its range are resolved to a rule. That rule is either generated over the numeric anchors
 * the marker covers (all values zero) or found by id in the lookup. Each active rule that
 * evaluates successfully to true contributes the row or column indices of the marker's cell, spans
 * included. The collected indices then drive row deletion, cell deletion, table removal and width
 * redistribution.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Data;
using Data.DocumentSegments;
using Data.Enums;
using Data.Interfaces;
using DevExpress.XtraRichEdit.API.Native;
using Common;
using Common.Enums;
using DevExpress.XtraRichEdit.API.Native.Implementation;
using DevExpress.XtraRichEdit.Internal;
using EnsureThat;
using MoreLinq;
using Services.Contracts;
using Services.Contracts.CurrentDocument;
using Services.Presentation.Contracts;
using SuccincT.Options;
using Validation.Contracts.CustomValidation;
using Common.DevExpressExtensions;
using Common.Extensions;

namespace DocumentSegments.Services.DocumentAssembly.Postprocessors
{
    /// <summary>
    /// Runs in the assembly pipeline after revisions acceptance and before tags and fields are
    /// updated, in the order the factory registers it.
    /// </summary>
    internal sealed class ContentSuppressionPostprocessor : SegmentTagsSynchronizationPostprocessorBase, IContentSuppressionPostprocessor
    {
        private readonly IContentSuppressionMarkerService _contentSuppressionMarkerService;
        private readonly ICustomSuppressionRuleFactory _customSuppressionRuleFactory;
        private readonly ICustomValidationService _customValidationService;
        private readonly ICurrentDocumentService _currentDocumentService;
        private readonly IApplicationModeState _applicationModeState;

        public ContentSuppressionPostprocessor(IContentSuppressionMarkerService contentSuppressionMarkerService, ICustomSuppressionRuleFactory customSuppressionRuleFactory, ICustomValidationService customValidationService, 
            ICurrentDocumentService currentDocumentService, global::Services.Tagging.ISegmentTagsSynchronizationService segmentTagsSynchronizationService, IApplicationModeState applicationModeState)
            : base(segmentTagsSynchronizationService)
        {
            Ensure.That(contentSuppressionMarkerService, nameof(contentSuppressionMarkerService)).IsNotNull();
            Ensure.That(customSuppressionRuleFactory, nameof(customSuppressionRuleFactory)).IsNotNull();
            Ensure.That(customValidationService, nameof(customValidationService)).IsNotNull();
            Ensure.That(currentDocumentService, nameof(currentDocumentService)).IsNotNull();
            Ensure.That(applicationModeState, nameof(applicationModeState)).IsNotNull();

            _contentSuppressionMarkerService = contentSuppressionMarkerService;
            _customSuppressionRuleFactory = customSuppressionRuleFactory;
            _customValidationService = customValidationService;
            _currentDocumentService = currentDocumentService;
            _applicationModeState = applicationModeState;
        }

        protected override void ProcessImpl(Document content, IRatDocument sourceDocument)
        {
            // In XBRL tagging mode the content is returned untouched, so no row, column or table
            // is removed.
            if (_applicationModeState.ApplicationMode == ApplicationMode.XBRLTagging)
            {
                return;
            }

            // Built once per call and shared by every marker in every table; ToDictionary throws
            // if two suppression rules share an Id.
            var suppressionRuleById = CreateSuppressionRuleById(sourceDocument);
            content.UpdateDocument(sd =>
            {
                // The list is materialised before the loop because SuppressContent may remove the
                // current table from sd.Tables. The reverse order means a removal never shifts the
                // tables still to be visited.
                foreach (var table in sd.Tables.Reverse().ToList())
                {
                    SuppressContent(sd, table, suppressionRuleById, sourceDocument);
                }
            });
        }

        private static IDictionary<Guid, ICustomValidationRuleViewModel> CreateSuppressionRuleById(IRatDocument document)
        {
            return document.CustomValidationRules.GetContentSuppressionRules().ToDictionary(r => r.Id);
        }

        private void SuppressContent(SubDocument subDocument, Table table, IDictionary<Guid,ICustomValidationRuleViewModel> suppressionRuleById, IRatDocument document)
        {
            // Kept as sets because overlapping markers or spanned cells can report the same
            // column or row more than once, and the counts below must be of distinct ones.
            var columnIndicesToDelete = new HashSet<int>(GetRowOrColumnIndicesToDelete(subDocument, table, ContentSuppressionType.ColumnSuppression, suppressionRuleById, document));

            var rowIndicesToDelete = new HashSet<int>(GetRowOrColumnIndicesToDelete(subDocument, table, ContentSuppressionType.RowSuppression, suppressionRuleById, document));

            // The column count comes from the first row's spans. For example, first-row cells with
            // spans 1, 2 and 1 give 4 columns, so 4 distinct suppressed columns remove the table.
            // Every row suppressed does the same.
            if (columnIndicesToDelete.Count == table.FirstRow.Cells.Sum(c => c.ColumnSpan) || rowIndicesToDelete.Count == table.Rows.Count)
            {
                subDocument.Tables.Remove(table);
            }
            else
            {
                // Rows are deleted from the highest index down so the remaining indices stay
                // valid.
                foreach (var index in rowIndicesToDelete.OrderByDescending(r => r))
                {
                    table.Rows[index].Delete();
                }

                // Nothing more to do when only rows were suppressed.
                if (!columnIndicesToDelete.Any())
                {
                    return;
                }

                // The width is read before any cell is deleted, because it is taken from first-row
                // cells that the loop below removes.
                var deletedColumnsWidth = CalculateFinancialTableColumnsToDeleteWidth(table, columnIndicesToDelete);

                // Cells are collected bottom-up and right-to-left into a list first, so deleting
                // one does not disturb those still to be visited.
                foreach (var cell in table.Rows.Reverse().SelectMany(r => r.Cells.Reverse()).ToList())
                {
                    // A cell spanning both a kept and a suppressed column is not deleted.
                    if (ShouldDeleteCell(cell, columnIndicesToDelete))
                    {
                        cell.Delete();
                    }
                }

                // When the freed width is known, it is added to the first cell of the first row,
                // so the table keeps its overall width. Example: deleted columns of 100 and 50 add
                // 150 to that cell.
                deletedColumnsWidth.MatchExec(w => { table.Rows.First.Cells.First.PreferredWidth += w; });
            }
        }

        private IReadOnlyCollection<int> GetRowOrColumnIndicesToDelete(SubDocument subDocument, Table table, ContentSuppressionType rowOrColumnSuppression, IDictionary<Guid, ICustomValidationRuleViewModel> suppressionRuleById, IRatDocument document)
        {
            // Bookmarks whose suppression type is not registered count as row suppression, through
            // the fallback in TryGetContentSuppressionType.
            var suppressionMarkers = subDocument.Bookmarks.Get(table.Range)
                .Where(b => b.IsSuppressionBookmark() && TryGetContentSuppressionType(b) == rowOrColumnSuppression).ToReadOnly();
            // Requires the table to be a NativeTable; any other Table implementation makes the
            // cast throw InvalidCastException.
            var tableInfo = new TableInfo(((NativeTable)table).ModelTable);
            
            return GetSuppressedRowOrColumnIndices(subDocument, tableInfo, suppressionMarkers, suppressionRuleById, document);
        }

        private ContentSuppressionType TryGetContentSuppressionType(Bookmark bookmark)
        {
            // A bookmark name unknown to the current document's suppression bookmarks is treated
            // as row suppression.
            return _currentDocumentService.CurrentDocument.SuppressionBookmarks.TryGetContentSuppressionType(bookmark.Name).OrValue(() => ContentSuppressionType.RowSuppression);
        }

        private IReadOnlyCollection<int> GetSuppressedRowOrColumnIndices(SubDocument subDocument, TableInfo tableInfo, IEnumerable<Bookmark> suppressionMarkers, IDictionary<Guid, ICustomValidationRuleViewModel> suppressionRuleById, IRatDocument document)
        {
            return suppressionMarkers
                .SelectMany(b => GetSuppressedRowOrColumnIndicesForMarker(subDocument, tableInfo, b, suppressionRuleById, document))
                .ToReadOnly();
        }

        private IEnumerable<int> GetSuppressedRowOrColumnIndicesForMarker(SubDocument subDocument, TableInfo tableInfo, Bookmark suppressionMarker, IDictionary<Guid, ICustomValidationRuleViewModel> suppressionRuleById, IRatDocument document)
        {
            var suppressionRule = GetSuppressionRule(subDocument, tableInfo, suppressionMarker, suppressionRuleById, document);
            // Null when the marker does not start inside a table cell; such a marker yields no
            // indices.
            var cell = subDocument.Tables.GetTableCell(suppressionMarker.Range.Start);

            // Both a true rule and a cell are needed before any index is returned.
            if (IsRuleSuppressed(document, suppressionRule) && cell != null)
            {
                return GetRowOrColumnIndicesIncludingSpanned(tableInfo, cell, suppressionMarker);
            }

            return Enumerable.Empty<int>();
        }

        private Option<ICustomValidationRuleViewModel> GetSuppressionRule(SubDocument subDocument, TableInfo tableInfo, Bookmark suppressionMarker, IDictionary<Guid, ICustomValidationRuleViewModel> suppressionRuleById, IRatDocument document)
        {
            var suppressionRuleId = GetSuppressionRuleId(suppressionMarker);
            
            // An all-values-zero marker ignores any stored rule id and gets a rule generated for
            // it.
            if (GetSuppressionConditionType(suppressionMarker) == SuppressionConditionType.AllValuesAreZero)
            {
                return CreateSuppressIfAllValuesAreZeroRule(subDocument, tableInfo, suppressionMarker, document).Some();
            }
            else
            {
                // Empty when the bookmark has no rule id, or when the id is not among the
                // document's content suppression rules; either way nothing is suppressed.
                return suppressionRuleId.FastMap(id => suppressionRuleById.TryGetValue(id));
            }
        }

        private Option<Guid> GetSuppressionRuleId(Bookmark bookmark)
        {
            return _currentDocumentService.CurrentDocument.SuppressionBookmarks.TryGetSuppressionRuleId(bookmark.Name);
        }

        private SuppressionConditionType GetSuppressionConditionType(Bookmark bookmark)
        {
            // A missing condition type defaults to a separate rule.
            return _currentDocumentService.CurrentDocument.SuppressionBookmarks.TryGetSuppressionConditionType(bookmark.Name).OrValue(() => SuppressionConditionType.SeparateRule);
        }

        private ICustomValidationRuleViewModel CreateSuppressIfAllValuesAreZeroRule(SubDocument subDocument, TableInfo tableInfo, Bookmark suppressionMarker, IRatDocument document)
        {
            // Only numeric anchors covered by the marker feed the generated rule.
            var coveredAnchorIds = _contentSuppressionMarkerService.GetCoveredAnchorIds(subDocument, tableInfo, document, suppressionMarker, DataType.Numeric);
            return _customSuppressionRuleFactory.CreateSuppressIfAllValuesAreZeroRule(coveredAnchorIds);
        }

        private bool IsRuleSuppressed(IRatDocument document, Option<ICustomValidationRuleViewModel> suppressionRule)
        {
            // A missing rule counts as not suppressed.
            return suppressionRule.MatchResult(r => IsRuleSuppressed(document, r), false);
        }

        private bool IsRuleSuppressed(IRatDocument document, ICustomValidationRuleViewModel suppressionRule)
        {
            // Inactive rules never suppress. An active rule suppresses only if its evaluation
            // succeeds and yields boolean true, so a failed evaluation keeps the content.
            if (suppressionRule.IsActive)
            {
                var ruleResult = _customValidationService.GetCustomValidationRuleResult(suppressionRule, document);
                return ruleResult.IsSuccessful && ruleResult.IsBooleanTrue;
            }
            else
            {
                return false;
            }
        }

        private IEnumerable<int> GetRowOrColumnIndicesIncludingSpanned(TableInfo tableInfo, TableCell cell, Bookmark bookmark)
        {
            switch (TryGetContentSuppressionType(bookmark))
            {
                case ContentSuppressionType.RowSuppression:
                    // Row span comes from the merged-cell properties of the table model because
                    // vertical merges are not exposed on the cell itself. Example: a cell in row 2
                    // merged over 3 rows yields rows 2, 3 and 4.
                    var mergedCellProperties = tableInfo.GetMergedCellProperties(cell.GetInnerCell());
                    return Enumerable.Range(cell.Row.Index, mergedCellProperties.RowSpan);
                case ContentSuppressionType.ColumnSuppression:
                    // Example: a cell at column index 1 with ColumnSpan 2 yields columns 1 and 2.
                    return Enumerable.Range(cell.GetColumnIndexInTable(), cell.ColumnSpan);
                default:
                    throw new ArgumentOutOfRangeException(nameof(ContentSuppressionType), GetSuppressionConditionType(bookmark), null);
            }
        }

        private static Option<float> CalculateFinancialTableColumnsToDeleteWidth(Table table, ISet<int> columnIndicesToDelete)
        {
            // No width is moved when column 0 is deleted, since its first cell would receive the
            // width. No width is moved either when that first cell's width is not fixed.
            if (columnIndicesToDelete.Contains(0) || table.Rows.First.Cells.First.PreferredWidthType != WidthType.Fixed)
            {
                return Option<float>.None();
            }

            float result = 0;
            foreach (var cell in table.Rows.First.Cells)
            {
                if (ShouldDeleteCell(cell, columnIndicesToDelete))
                {
                    // A deleted first-row cell without a fixed width makes the total unusable, so
                    // no width is moved at all.
                    if (cell.PreferredWidthType != WidthType.Fixed)
                    {
                        return Option<float>.None();
                    }

                    result += cell.PreferredWidth;
                }
            }

            // Implicitly wrapped as a present Option; a first row with no deleted cell gives 0.
            return result;
        }

        private static bool ShouldDeleteCell(TableCell cell, ISet<int> columnIndicesToDelete)
        {
            // True only when every column the cell covers is suppressed.
            return columnIndicesToDelete.IsSupersetOf(cell.GetCoveredColumnIndicesInTable());
        }
    }
}

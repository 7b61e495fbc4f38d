using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using Common.DevExpressExtensions;
using Common.Enums;
using Common.Extensions;
using Data;
using Data.Enums;
using DevExpress.XtraRichEdit.API.Native;
using DevExpress.XtraRichEdit.Internal;
using EnsureThat;
using Services.Contracts;
using Services.Contracts.Validation;
using SuccincT.Functional;

namespace Services
{
    internal sealed partial class ContentSuppressionMarkerService : IContentSuppressionMarkerService
    {
        private readonly IValidationService _validationService;

        public ContentSuppressionMarkerService(
            IValidationService validationService)
        {
            Ensure.That(validationService, nameof(validationService)).IsNotNull();

            _validationService = validationService;
        }

        /// <summary>
        /// Zwraca identyfikatory znaczników, których elementy nie są możliwe do edycji przez użytkownika,
        /// bo znajdują się w zakresie zakrytym ze względu na komórkę w której jest wstawiony bookmark
        /// o nazwie stanowiącej adres anchora znacznika, przy czym pod uwagę są brane tylko znaczniki
        /// mające element, a nie atrybut, którego zawartość została skreślona, a dodatkowo tylko
        /// o podanym typie danych.
        /// </summary>
        /// <remarks>Ze względu na zastosowanie method wrappera, bookmark może się przysłonić dodatkowym kontentem w ramach tej samej komórki
        /// i w tej sytuacji nie będzie wiedzieć w jakim jest zakresie</remarks>
        public IReadOnlyCollection<string> GetCoveredAnchorIds(
            SubDocument subDocument,
            TableInfo tableInfo,
            IRatDocument document,
            Bookmark suppressionBookmark,
            DataType dataType)
        {
            // The cell is looked up from the bookmark's start position, so a bookmark outside any
            // table yields null and no anchors.
            var cell = subDocument.Tables.GetTableCell(suppressionBookmark.Range.Start);
            var startCellType = document.SuppressionBookmarks.TryGetContentSuppressionType(suppressionBookmark.Name);

            // Either a missing cell or a bookmark name with no registered suppression type means
            // nothing is covered; an empty collection is returned rather than null.
            if (cell == null || !startCellType.Match(out var contentSuppressionType))
            {
                return Enumerable.Empty<string>().ToReadOnly();
            }

            // Row markers cover whole rows, column markers cover a column band; the type decides
            // which set of cells is scanned for tag anchors.
            var cells = GetCoveredTableCells(tableInfo, cell, contentSuppressionType);
            return GetTagAnchorIdsHavingDataType(subDocument, document, cells, dataType);
        }

        private static IEnumerable<TableCell> GetCoveredTableCells(
            TableInfo tableInfo, TableCell cell, ContentSuppressionType contentSuppressionType)
        {
            switch (contentSuppressionType)
            {
                case ContentSuppressionType.RowSuppression : return GetCoveredRowCells(tableInfo, cell);
                case ContentSuppressionType.ColumnSuppression : return GetCoveredColumnCells(cell);

                // Any new ContentSuppressionType value must get its own case here, otherwise
                // covering lookups throw.
                default : throw new ArgumentOutOfRangeException(
                    $"Unknown '{contentSuppressionType}' content suppression type");
            }
        }

        private static IEnumerable<TableCell> GetCoveredRowCells(
            TableInfo tableInfo, TableCell cell)
        {
            // Rows from the marker's row through its merged row span are covered; for a cell at
            // row 2 with RowSpan 3 that is rows 2, 3 and 4, with every cell in them.
            return cell.Table.Rows
                .Where(r => cell.Row.Index <= r.Index && r.Index < cell.Row.Index + tableInfo.GetMergedCellProperties(cell.GetInnerCell()).RowSpan)
                .SelectMany(r => r.Cells);
        }

        private static IEnumerable<TableCell> GetCoveredColumnCells(
            TableCell cell)
        {
            // Cells are matched by their table-wide grid column, so with grid column 1 and
            // ColumnSpan 2 the cells starting in grid columns 1 and 2 of every row are covered.
            var coveredColumns = cell.GetCoveredColumnIndicesInTable().ToList();
            return cell.Table.Rows
                .SelectMany(r => r.Cells)
                .Where(c => coveredColumns.Contains(c.GetColumnIndexInTable()));
        }

        private IReadOnlyCollection<string> GetTagAnchorIdsHavingDataType(
            SubDocument subDocument, IRatDocument document, IEnumerable<TableCell> cells, DataType dataType)
        {
            return GetTagAnchors(subDocument, document, cells)
                .Into(tas => GetTagAnchorsHavingDataType(tas, dataType))
                .Select(ta => ta.Id).ToReadOnly();
        }

        /// <summary>
        /// An anchor is covered when its bookmark starts inside one of the cells.
        /// </summary>
        private static IEnumerable<ITagAnchor> GetTagAnchors(SubDocument subDocument, IRatDocument document, IEnumerable<TableCell> cells)
        {
            var cellRanges = cells.Select(c => c.Range).ToList();

            return subDocument.Bookmarks
                .Where(b => cellRanges.Any(r => r.Contains(b.Range.Start)))
                .Select(b => b.TryGetTagAnchorId(out var anchorId) ? document.TagAnchors.TryFind(anchorId) : null)
                .Where(ta => ta != null);
        }

        private IEnumerable<ITagAnchor> GetTagAnchorsHavingDataType(IEnumerable<ITagAnchor> tagAnchors, DataType dataType)
        {
            // Only the tag's type decides the data type here, since the second argument is always
            // an empty string.
            return tagAnchors.Where(ta => _validationService.GetTagDataType(ta.Data.Type, string.Empty) == dataType);
        }
    }
}

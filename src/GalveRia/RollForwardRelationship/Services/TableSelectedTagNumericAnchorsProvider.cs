/*
 * Finds the numeric tag anchors in the table cells a user has selected, grouped either by row or
 * by column. It takes each selection's cells, groups them by row index or by cell index, and maps
 * each cell to the anchor of the innermost anchor bookmark inside it. It then keeps only the
 * anchors whose data type resolves to Numeric.
 */
using System.Collections.Generic;
using System.Linq;
using Common;
using Common.DevExpressExtensions;
using Common.Extensions;
using Data;
using Data.Enums;
using DevExpress.XtraRichEdit.API.Native;
using DevExpress.XtraRichEdit.API.Native.Implementation;
using GalveRia.RollForwardRelationship.Data;
using Services.Contracts.CurrentDocument;
using Services.Contracts.Validation;
using SuccincT.Options;

namespace GalveRia.RollForwardRelationship.Services
{
    internal sealed class TableSelectedTagNumericAnchorsProvider : ITableSelectedTagNumericAnchorsProvider
    {
        private readonly ICurrentDocumentService _currentDocumentService;
        private readonly IValidationService _validationService;

        public TableSelectedTagNumericAnchorsProvider(ICurrentDocumentService currentDocumentService, IValidationService validationService)
        {
            _currentDocumentService = currentDocumentService;
            _validationService = validationService;
        }

        public IReadOnlyList<IReadOnlyList<ITagAnchor>> GroupSelectedTagAnchors(Document document, TableGroupKind groupKind)
            => GroupCells(GetSelectedCells(document), groupKind)
              .Select(g => GetNumericTagAnchors(g, _currentDocumentService.CurrentDocument))
              .ToList();

        public IReadOnlyList<ITagAnchor> GetNumericTagAnchors(IEnumerable<TableCell> cells, IRatDocument ratDocument)
            => cells.Select(c => TryGetTagAnchor(c, ratDocument))
                    .Choose()
                    .Where(IsNumericAnchor)
                    .ToList();

        private static IReadOnlyList<TableCell> GetSelectedCells(Document document)
        {
            var cells = new List<TableCell>();

            foreach (var selectionRange in document.Selections.Cast<NativeDocumentRange>())
            {
                // Only the row that holds the start of the selection is used. A selection that
                // does not start in a table is skipped.
                var row = selectionRange.NormalizedStart.GetFromSubDocument(sd => sd.Tables.GetTableCell(selectionRange.NormalizedStart)?.Row);

                if (row is not null)
                    cells.AddRange(row.Cells.Where(c => selectionRange.Contains(c.Range.Start)));
            }

            return cells;
        }

        private static IReadOnlyList<IReadOnlyList<TableCell>> GroupCells(IReadOnlyList<TableCell> cells, TableGroupKind groupKind)
            => cells.GroupBy(c => groupKind == TableGroupKind.Rows ? c.Row.Index : c.Index)
                    .Select(g => g.ToList())
                    .ToList();

        private static Option<ITagAnchor> TryGetTagAnchor(TableCell cell, IRatDocument ratDocument)
        {
            var bookmark = TryGetContainingBookmark(cell.Range);

            return bookmark is not null
                ? ratDocument.TagAnchors.Find(bookmark.GetTagAnchorId()).Some()
                : Option<ITagAnchor>.None();
        }

        private static Bookmark TryGetContainingBookmark(DocumentRange range)
            => range.Start.GetFromSubDocument(sd => sd.Bookmarks.Get(range)
                                                      .Where(b => b.IsAnchorBookmark())
                                                      .OrderBy(b => b.Range.Length)
                                                      .FirstOrDefault());

        private bool IsNumericAnchor(ITagAnchor tagAnchor)
            => _validationService.GetTagDataType(tagAnchor.Data.Type, TryGetTaxonomyId(tagAnchor)) is DataType.Numeric;

        private string TryGetTaxonomyId(ITagAnchor tagAnchor)
            => tagAnchor.Tags.TryFirst().FastMap(ti => _currentDocumentService.CurrentDocument?.XbrlTags.Find(ti).TaxonomyId).OrValue((string)null);
    }
}

/*
 * Decides whether a tag bookmark's range can be exported as one annotation wrapping whole blocks
 * (paragraphs, list containers or tables), and if so, which object bounds it. The checks run in
 * order: overlapping anchors, current-section containment, list boundaries, paragraph-end
 * alignment, non-emptiness, and table-cell boundaries. The first failing check returns FailResult.
 * List nesting and section membership are read from the shared exporting context.
 */
using System.Collections.Generic;
using System.Linq;
using DevExpress.XtraRichEdit.Model;
using EnsureThat;
using FormatProviders.Xbrl.Export.InlineXbrl.Extensions;
using FormatProviders.Xbrl.Export.InlineXbrl.Models;

namespace FormatProviders.Xbrl.Export.InlineXbrl
{
   internal sealed class LegacyTagAnnotationLocationValidator : ILegacyTagAnnotationLocationValidator
   {
      private readonly LegacyInlineXbrlExportingContext _context;

      public LegacyTagAnnotationLocationValidator(LegacyInlineXbrlExportingContext context)
      {
         Ensure.That(context, nameof(context)).IsNotNull();
         _context = context;
      }

      public ValidationLocationResult ValidateThatTagAnnotationWrapsSeveralBlocks(
         Bookmark tagBookmark,
         Paragraph startParagraph,
         bool isTableCell)
      {
         if (_context.IsOverlappingTagAnchor(tagBookmark.GetTagAnchorId()))
         {
            return ValidationLocationResult.FailResult;
         }

         var endParagraph = tagBookmark.GetEndParagraph(_context.PieceTable);
         if (!_context.CurrentSection.DoesContainParagraph(startParagraph) || !_context.CurrentSection.DoesContainParagraph(endParagraph))
         {
            return ValidationLocationResult.FailResult;
         }

         var (isListValid, listContainerWithFourceExport) = IsLocationValidInListForExporting(startParagraph, endParagraph);
         // The list check runs first, and its end-side container is kept for choosing the bounding
         // object.
         if (!isListValid || !DoesParagraphEndWithAnnotation(endParagraph, tagBookmark) || IsTagAnnotationEmpty(tagBookmark))
         {
            return ValidationLocationResult.FailResult;
         }

         var startCell = startParagraph.GetCell();
         var endCell = endParagraph.GetCell();
         // When the caller says this is a table cell and both ends lie in the same cell, the
         // table-boundary checks are skipped.
         var isComplextTableCellContent = isTableCell && startCell != null && startCell == endCell;
         var isLocationValidInTable = isComplextTableCellContent || IsLocationValidInTableForExporting(startCell, endCell, endParagraph);
         if (!isLocationValidInTable)
         {
            return ValidationLocationResult.FailResult;
         }

         // The bounding object is chosen in this order: the end paragraph for content inside one
         // cell, then the end cell's table, then the end paragraph's list container, and otherwise
         // the end paragraph.
         var boundPositionProvider = isComplextTableCellContent
            ? (object)endParagraph
            : endCell?.Table ?? (object)listContainerWithFourceExport ?? endParagraph;
         return new ValidationLocationResult(true, boundPositionProvider, tagBookmark);
      }

      private (bool isValid, ListContainer listContainerWithFourceExport) IsLocationValidInListForExporting(Paragraph startParagraph, Paragraph endParagraph)
      {
         var lcForStartParagraph = TryGetListContainerForParagraph(startParagraph);
         var lcForEndParagraph = TryGetListContainerForParagraph(endParagraph);
         // The start paragraph must be the first paragraph of its list container, and the end
         // paragraph must be the last paragraph of its own.
         if (lcForStartParagraph != null && lcForStartParagraph.Paragraphs.First() != startParagraph ||
             lcForEndParagraph != null && lcForEndParagraph.Paragraphs.Last() != endParagraph)
         {
            return (false, null);
         }

         // When only one end lies in a list, that list must not be nested inside another list.
         if (lcForStartParagraph != null && lcForEndParagraph == null && IsListContainerNested(lcForStartParagraph) ||
             lcForStartParagraph == null && lcForEndParagraph != null && IsListContainerNested(lcForEndParagraph))
         {
            return (false, null);
         }

         // The end paragraph's container is returned, or null when that paragraph is in no list.
         return (true, lcForEndParagraph);
      }

      private ListContainer TryGetListContainerForParagraph(Paragraph paragraph)
      {
         Stack<ListContainer> listContainers;
         if (!_context.ListContainersByParagraph.TryGetValue(paragraph, out listContainers))
         {
            return null;
         }

         // Uses the container at the top of the paragraph's stack.
         return listContainers.Peek();
      }

      private bool IsListContainerNested(ListContainer listContainer)
      {
         Stack<ListContainer> listContainers;
         // A list counts as nested when the stack for its first paragraph holds more than one
         // container.
         return _context.ListContainersByParagraph.TryGetValue(listContainer.Paragraphs.First(), out listContainers) && listContainers.Count > 1;
      }

      private static bool DoesParagraphEndWithAnnotation(Paragraph paragraph, Bookmark tagBookmark)
      {
         // Accepts an annotation that ends at the paragraph end or one position past it. For
         // example, a paragraph ending at 56 matches a bookmark end of 56 or 57.
         return paragraph.EndLogPosition == tagBookmark.NormalizedEnd ||
                paragraph.EndLogPosition + 1 == tagBookmark.NormalizedEnd;
      }

      private static bool IsTagAnnotationEmpty(Bookmark tagBookmark)
      {
         return tagBookmark.NormalizedStart == tagBookmark.NormalizedEnd;
      }

      private static bool IsLocationValidInTableForExporting(TableCell startCell, TableCell endCell, Paragraph endParagraph)
      {
         // The range must begin in a table's first cell and end in a table's last cell.
         if (startCell != null && !startCell.IsFirstCellInTable)
         {
            return false;
         }

         if (endCell != null && !endCell.IsLastCellInTable)
         {
            return false;
         }

         // Inside a single cell, the range must reach the cell's last paragraph.
         if (startCell != null && startCell == endCell && startCell.EndParagraphIndex != endParagraph.Index)
         {
            return false;
         }

         // A range that starts outside any table may not end in a nested table.
         if (startCell == null && IsNestedTable(endCell))
         {
            return false;
         }

         // A start in a table and an end in a nested table are accepted only when both tables
         // share the same parent table. A start in a table with an end outside any table passes,
         // because IsNestedTable(null) is false.
         return startCell == null || !IsNestedTable(endCell) ||
                TryGetTableParent(startCell) == TryGetTableParent(endCell);
      }

      private static bool IsNestedTable(TableCell cell)
      {
         return cell != null && TryGetTableParent(cell) != null;
      }

      private static Table TryGetTableParent(TableCell cell)
      {
         // Returns the table that contains this cell's table, or null for a top-level table. The
         // cell itself must not be null.
         return cell.Table.ParentCell?.Table;
      }
   }
}

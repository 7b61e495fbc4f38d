/*
 * Extension helpers for Telerik rich-text documents that read and change selections, turn
 * paragraphs and inlines into document positions, test containment, and gather elements of a type
 * from the body, headers and footers. Positions for paragraphs and inlines are built from the
 * element's associated layout boxes, so those helpers need the element to have at least one box.
 * GetSelectedElements and GetSelectedAnnotationPairs combine these pieces: they take each
 * candidate's start and end positions and keep those whose ends both fall inside the selection.
 * They then sort the kept elements by start position.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telerik.Windows.Documents;
using Telerik.Windows.Documents.Layout;
using Telerik.Windows.Documents.Model;
using Telerik.Windows.Documents.Selection;
using Common.TelerikExtensions;

namespace Common
{
    public static class SelectionRangeExtensions
    {
        /// <summary>
        /// Takes the start of the first range in the Ranges collection's own order and returns the
        /// paragraph of its layout box; null when the selection is empty or no paragraph box is
        /// found.
        /// </summary>
        public static Paragraph StartParagraph(this DocumentSelection selection)
        {
            Paragraph paragraph = null;

            if(!selection.IsEmpty)
            {
                var box = selection.Ranges.First.StartPosition.GetCurrentParagraphBox();
                if(box != null)
                {
                    paragraph = box.AssociatedParagraph;
                }
            }

            return paragraph;
        }

        /// <summary>
        /// Mirrors StartParagraph using the end of the last range in the collection.
        /// </summary>
        public static Paragraph EndParagraph(this DocumentSelection selection)
        {
            Paragraph paragraph = null;

            if(!selection.IsEmpty)
            {
                var box = selection.Ranges.Last.EndPosition.GetCurrentParagraphBox();
                if(box != null)
                {
                    paragraph = box.AssociatedParagraph;
                }
            }

            return paragraph;
        }


        /// <summary>
        /// True when the position lies in any one range, with both range ends inclusive; an empty
        /// range collection gives false.
        /// </summary>
        public static bool Contains(this DocumentSelection selection, DocumentPosition position)
        {
            return selection.Ranges.Any(r => IsPositionInsideSelectionRange(r, position));
        }

        /// <summary>
        /// Sorts ranges by start position instead of relying on collection order, so with several
        /// ranges this returns the earliest start; null for an empty selection.
        /// </summary>
        public static DocumentPosition Start(this DocumentSelection selection)
        {
            DocumentPosition start = null;

            if(!selection.IsEmpty)
            {
                start = selection.Ranges.OrderBy(range => range.StartPosition).First().StartPosition;
            }

            return start;
        }

        /// <summary>
        /// Sorts by end position and takes the last, giving the latest end across all ranges; null
        /// for an empty selection.
        /// </summary>
        public static DocumentPosition End(this DocumentSelection selection)
        {
            DocumentPosition end = null;

            if(!selection.IsEmpty)
            {
                end = selection.Ranges.OrderBy(range => range.EndPosition).Last().EndPosition;
            }

            return end;
        }

        /// <summary>
        /// Replaces the current selection with one range from start to end, batched between
        /// BeginUpdate and EndUpdate.
        /// </summary>
        public static void Select(this DocumentSelection selection, DocumentPosition start, DocumentPosition end)
        {
            try
            {
                selection.BeginUpdate();
                selection.Clear();

                selection.AddSelectionStart(start);
                selection.AddSelectionEnd(end);
            }
            catch
            {
                selection.Clear();
            }
            finally
            {
                selection.EndUpdate();
            }
        }

        /// <summary>
        /// Looks only at each section's top-level Blocks, so a block nested inside another block is
        /// not found; every section is checked without stopping early.
        /// </summary>
        public static bool Contains(this RadDocument document, Block block)
        {
            bool blockFound = false;

            foreach(var section in document.Sections)
            {
                if(section.Blocks.Contains(block))
                {
                    blockFound = true;
                }
            }

            return blockFound;
        }

        /// <summary>
        /// Finds only inlines that are direct children of a section's top-level blocks.
        /// </summary>
        public static bool Contains(this RadDocument document, Inline inline)
        {
            bool inlineFound = false;

            foreach(var section in document.Sections)
            {
                foreach(var block in section.Blocks)
                {
                    if(block.Children.Contains(inline))
                    {
                        inlineFound = true;
                    }
                }
            }

            return inlineFound;
        }

        /// <summary>
        /// Collects elements of type T from the body (skipped when headersOnly), then from the
        /// default, even and first header and footer bodies of each section, then from
        /// headerDocument if given; a null radDocument gives an empty list and duplicates are not
        /// removed.
        /// </summary>
        public static IEnumerable<T1> EnumerateAllChildrenOfType<T1>(
            this RadDocument radDocument,
            RadDocument headerDocument = null,
            bool headersOnly = false)
            where T1 : DocumentElement
        {
            var returnValue = new List<T1>();

            if(radDocument == null)
            {
                return returnValue;
            }

            if(!headersOnly)
            {
                returnValue.AddRange(radDocument.EnumerateChildrenOfType<T1>());
            }

            // Copies the sections into a List so that List.ForEach can be used.
            radDocument.Sections.ToArray().ToList().ForEach(section =>
            {
                // IsEmpty is checked before touching the three slots, and each slot's Body is
                // still null-checked on its own.
                if(!section.Headers.IsEmpty)
                {
                    if(section.Headers.Default.Body != null)
                    {
                        returnValue.AddRange(section.Headers.Default.Body.EnumerateChildrenOfType<T1>());
                    }
                    if(section.Headers.Even.Body != null)
                    {
                        returnValue.AddRange(section.Headers.Even.Body.EnumerateChildrenOfType<T1>());
                    }
                    if(section.Headers.First.Body != null)
                    {
                        returnValue.AddRange(section.Headers.First.Body.EnumerateChildrenOfType<T1>());
                    }
                }

                if(!section.Footers.IsEmpty)
                {
                    if(section.Footers.Default.Body != null)
                    {
                        returnValue.AddRange(section.Footers.Default.Body.EnumerateChildrenOfType<T1>());
                    }
                    if(section.Footers.Even.Body != null)
                    {
                        returnValue.AddRange(section.Footers.Even.Body.EnumerateChildrenOfType<T1>());
                    }
                    if(section.Footers.First.Body != null)
                    {
                        returnValue.AddRange(section.Footers.First.Body.EnumerateChildrenOfType<T1>());
                    }
                }
            });

            if(headerDocument != null)
            {
                returnValue.AddRange(headerDocument.EnumerateChildrenOfType<T1>());
            }

            return returnValue;
        }

        /// <summary>
        /// Anchors a new position at the layout offset of the paragraph's first layout box, then
        /// moves to the paragraph's first position; First() throws if the paragraph has no layout
        /// boxes.
        /// </summary>
        public static DocumentPosition Start(this Telerik.Windows.Documents.Model.Paragraph paragraph)
        {
            var start = new DocumentPosition(paragraph.GetRootDocument());
            var paragraphLayoutBoxfirst = paragraph.GetAssociatedLayoutBoxes().First() as ParagraphLayoutBox;
            start.SetPosition(paragraphLayoutBoxfirst.LayoutOffset);
            start.MoveToFirstPositionInParagraph();

            return start;
        }

        /// <summary>
        /// Same anchoring as Start, but moves to the paragraph's last position.
        /// </summary>
        public static DocumentPosition End(this Telerik.Windows.Documents.Model.Paragraph paragraph)
        {
            var end = new DocumentPosition(paragraph.GetRootDocument());
            var paragraphLayoutBoxfirst = paragraph.GetAssociatedLayoutBoxes().First() as ParagraphLayoutBox;
            end.SetPosition(paragraphLayoutBoxfirst.LayoutOffset);
            end.MoveToLastPositionInParagraph();

            return end;
        }

        /// <summary>
        /// Mutates both arguments and needs both to be inside table cells. wordStart goes to its
        /// cell's first position and wordEnd to its cell's last position, then wordEnd walks right
        /// to the row's last cell. For example, with wordEnd in grid column 1 and a row whose last
        /// cell is at grid column 3, wordEnd ends in the column-3 cell.
        /// </summary>
        public static void SelectEntireParagraphOrTableRow(this DocumentPosition wordStart, DocumentPosition wordEnd)
        {
            wordStart.MoveToFirstPositionInTableCell();
            wordEnd.MoveToLastPositionInTableCell();

            int wordEndColumnIndex = wordEnd.GetCurrentTableCellBox().AssociatedTableCell.Row.Cells.Last.GridColumnIndex;

            MoveToCellByColumnIndex(wordEnd, wordEndColumnIndex);
        }

        /// <summary>
        /// Steps forward one position at a time and snaps to the end of each new cell, rereading
        /// the cell's grid column index until it equals columnIndex; the position must start inside
        /// a table cell.
        /// </summary>
        public static void MoveToCellByColumnIndex(this DocumentPosition position, int columnIndex)
        {
            int index = GetAssociatedTableCellIndex(position);
            while(index != columnIndex)
            {
                position.MoveToNext();
                position.MoveToLastPositionInTableCell();
                index = GetAssociatedTableCellIndex(position);
            }
        }

        /// <summary>
        /// Alias for Start(Inline).
        /// </summary>
        public static DocumentPosition StartPos(this Inline inline)
        {
            return Start(inline);
        }

        /// <summary>
        /// Places the position at offset 0 of the inline's first layout box.
        /// </summary>
        public static DocumentPosition Start(this Inline inline)
        {
            DocumentPosition documentPosition = new DocumentPosition(inline.GetRootDocument());
            InlineLayoutBox box = inline.GetAssociatedLayoutBoxes().First() as InlineLayoutBox;

            documentPosition.MoveToInline(box, 0);

            return documentPosition;
        }

        public static DocumentPosition EndPos(this Inline inline)
        {
            return End(inline);
        }

        /// <summary>
        /// Places the position after the last position of the inline's last layout box. When that
        /// box is not a span box, the position is advanced one more step.
        /// </summary>
        public static DocumentPosition End(this Inline inline)
        {
            DocumentPosition documentPosition = new DocumentPosition(inline.GetRootDocument());
            InlineLayoutBox box = inline.GetAssociatedLayoutBoxes().Last() as InlineLayoutBox;

            documentPosition.MoveToInline(box, box.PositionsCountInBox);

            EnsureAnnotationPostionWasMoved(box, documentPosition);

            return documentPosition;
        }
        public static bool IsSelectionMultiple(this DocumentSelection selection)
        {
            // Copies the ranges into a list so the count-based overload can be used.
            return IsSelectionMultiple(selection.Ranges.ToList());
        }

        // See https://docs.telerik.com/devtools/wpf/controls/radrichtextbox/selection/selectionranges?product=rrtb to get the difference between ranges and rectangles
        public static bool IsSelectionMultiple(IReadOnlyCollection<SelectionRange> selectionRanges)
        {
            // No ranges gives false and two or more give true. A single range counts as multiple
            // only when it is of the Rectangles or FieldRanges type, so one ordinary text range
            // gives false.
            switch (selectionRanges.Count)
            {
                case 0:
                    return false;
                case 1:
                    var range = selectionRanges.Single();
                    return range.RangeType == SelectionRangeType.Rectangles || range.RangeType == SelectionRangeType.FieldRanges;
                default:
                    return true;
            }
        }

        public static IEnumerable<T> GetSelectedElements<T>(this RadDocument document) where T : Inline
        {
            // A null document passes a null selection, which yields an empty result.
            return GetSelectedElements<T>(document, document?.Selection);
        }

        /// <summary>
        /// Keeps each T whose start and end both lie inside the selection, though not necessarily
        /// inside the same range. The query is deferred, so the selection is read when the result
        /// is enumerated, not when this method returns.
        /// </summary>
        public static IEnumerable<T> GetSelectedElements<T>(RadDocument document, DocumentSelection selection) where T : Inline
        {
            if (document != null && selection?.IsEmpty == false)
            {
                var inlines = document.EnumerateChildrenOfType<T>()
                    .Where(ch => selection.Contains(ch.Start()) && selection.Contains(ch.End()))
                    .Distinct()
                    .OrderBy(ch => ch.Start());

                return inlines;
            }

            return Enumerable.Empty<T>();
        }

        /// <summary>
        /// Keeps annotation starts whose whole pair is inside the selection, removes duplicates and
        /// sorts by position; like the overload above, the query runs lazily on enumeration.
        /// </summary>
        public static IEnumerable<T> GetSelectedAnnotationPairs<T>(this RadDocument document) where T : AnnotationRangeStart
        {
            if (document == null || document.Selection.IsEmpty)
            {
                return Enumerable.Empty<T>();
            }

            var annotationPairs = document.EnumerateChildrenOfType<T>().Where(a => IsAnnotationPairInsideSelection(document.Selection, a))
                                                                    .Distinct()
                                                                    .OrderBy(a => a.Start());

            return annotationPairs;
        }

        /// <summary>
        /// Counts occurrences of one character, returning 0 for null or empty input; for example
        /// "a,b,c" with ',' gives 2.
        /// </summary>
        public static int CountOf(this string baseString, char charToCount)
        {
            var count = 0;

            if(!string.IsNullOrEmpty(baseString))
            {
                count = baseString.Where(c => c == charToCount).Count();
            }

            return count;
        }

        /// <summary>
        /// Inclusive on both ends: start &lt;= position &lt;= end.
        /// </summary>
        private static bool IsPositionInsideSelectionRange(SelectionRange selectionRange, DocumentPosition position)
        {
            return selectionRange.StartPosition <= position && position.IsLessEqualThan(selectionRange.EndPosition);
        }

        /// <summary>
        /// The position must be inside a table cell, because the cell box is dereferenced without a
        /// check.
        /// </summary>
        private static int GetAssociatedTableCellIndex(this DocumentPosition position)
        {
            var tableCell = position.GetCurrentTableCellBox().AssociatedTableCell;

            return tableCell.GridColumnIndex;
        }

        /// <summary>
        /// A span box's end offset is left as it is, while any other inline box moves the end
        /// position one more step forward.
        /// </summary>
        private static void EnsureAnnotationPostionWasMoved(InlineLayoutBox box, DocumentPosition endPosition)
        {
            if(box is SpanLayoutBox)
            {
                return;
            }

            endPosition.MoveToNext();
        }

        /// <summary>
        /// Tests the end position just after the range start marker and the start position of its
        /// paired end marker; both must be selected.
        /// </summary>
        private static bool IsAnnotationPairInsideSelection(DocumentSelection selection, AnnotationRangeStart annotationRangeStart)
        {
            var isStartIndexInSelection = selection.Contains(End(annotationRangeStart));
            var isEndIndexInSelection = selection.Contains(annotationRangeStart.End.Start());

            return isStartIndexInSelection && isEndIndexInSelection;
        }
    }
}

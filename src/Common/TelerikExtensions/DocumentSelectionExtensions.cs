/*
 * Saves, restores and checks the ranges of a document selection. GetSeletionRangeLocations anchors
 * each range's start and end to its current box index and returns them.
 * RestoreBasedOnSeletionRangeLocations later restores those same positions from the box index and
 * adds them back to a selection; None stands for an empty selection and restores nothing.
 * RestoreBasedOnSeletionRanges rebuilds a selection from SelectionRange objects, and
 * DoesBreakAnyField tests every selection range against every field's span.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Extensions;
using SuccincT.Options;
using Telerik.Windows.Documents;
using Telerik.Windows.Documents.Model;
using Telerik.Windows.Documents.Selection;

namespace Common.TelerikExtensions
{
    public static class DocumentSelectionExtensions
    {
        /// <summary>
        /// An empty selection returns None rather than an empty list. The Ranges collection is
        /// copied with ToList before the loop, and each returned tuple holds the range's own start
        /// and end positions after anchoring.
        /// </summary>
        public static Option<IEnumerable<(DocumentPosition start, DocumentPosition end)>> GetSeletionRangeLocations(
            this DocumentSelection selection)
        {
            if (selection.IsEmpty)
            {
                return Option<IEnumerable<(DocumentPosition, DocumentPosition)>>.None();
            }

            var ranges = new List<(DocumentPosition, DocumentPosition)>();

            foreach (var range in selection.Ranges.ToList())
            {
                range.StartPosition.AnchorToCurrentBoxIndex();
                range.EndPosition.AnchorToCurrentBoxIndex();

                ranges.Add((range.StartPosition, range.EndPosition));
            }

            return Option<IEnumerable<(DocumentPosition, DocumentPosition)>>.Some(ranges);
        }

        public static void RestoreBasedOnSeletionRangeLocations(this DocumentSelection selection,
            Option<IEnumerable<(DocumentPosition start, DocumentPosition end)>> selectionRangeLocations)
        {
            // The selection is not cleared first, so the restored ranges are added to whatever it
            // already holds. Each position is restored from its box index before use, which pairs
            // with the anchoring done in GetSeletionRangeLocations.
            selectionRangeLocations.MatchExec(srl =>
            {
                foreach (var selectionRangeLocation in srl)
                {
                    var startSelectionRangePosition = selectionRangeLocation.start;
                    var endSelectionRangePosition = selectionRangeLocation.end;

                    startSelectionRangePosition.RestorePositionFromBoxIndex();
                    endSelectionRangePosition.RestorePositionFromBoxIndex();

                    selection.AddSelectionStart(startSelectionRangePosition);
                    selection.AddSelectionEnd(endSelectionRangePosition);
                }
            });
        }

        public static void RestoreBasedOnSeletionRanges(this DocumentSelection selection,
            IEnumerable<SelectionRange> selectionRanges)
        {
            // Clearing first makes the result hold only the given ranges.
            selection.Clear();

            foreach (var selectionRange in selectionRanges)
            {
                switch (selectionRange.RangeType)
                {
                    // Whole-table, whole-row and single-cell ranges are rebuilt from their start
                    // position alone, by selecting the element that contains it; their end
                    // position is not used.
                    case SelectionRangeType.Table:
                    {
                        var elementTable = selectionRange.StartPosition.GetCurrentTable();
                        selection.AddDocumentElementToSelection(elementTable);
                    }
                        break;
                    case SelectionRangeType.TableRow:
                    {
                        var tableRow = selectionRange.StartPosition.GetCurrentTableRow();
                        selection.AddDocumentElementToSelection(tableRow);
                    }
                        break;
                    case SelectionRangeType.TableCell:
                        selection.AddTableCellToSelection(selectionRange.StartPosition.GetCurrentTableCell());
                        break;
                    // Any other range type is added back as a plain start-to-end span.
                    default:
                    {
                        var startSelectionRangePosition = selectionRange.StartPosition;
                        var endSelectionRangePosition = selectionRange.EndPosition;
                        selection.AddSelectionStart(startSelectionRangePosition);
                        selection.AddSelectionEnd(endSelectionRangePosition);
                    }
                        break;
                }
            }
        }

        /// <summary>
        /// Returns true as soon as any one range cuts any one field, and false only after every
        /// pair has passed. The field's span runs from its start marker to the end of its end
        /// marker. Example: a range that starts inside a field and ends past that end neither
        /// encloses the field nor lies outside it, so the result is true.
        /// </summary>
        public static bool DoesBreakAnyField(this DocumentSelection selection,
            IReadOnlyCollection<FieldRangeStart> fieldRangeStarts)
        {
            foreach (var fieldRangeStart in fieldRangeStarts)
            {
                var fieldStartPosition = fieldRangeStart.Start();
                var fieldEndPosition = fieldRangeStart.End.End();

                foreach (var selRange in selection.Ranges)
                {
                    if (!DoesSelectionRangeNotBreakField(selRange, fieldStartPosition, fieldEndPosition))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// A range does not break a field when it fully encloses the field, or lies entirely after
        /// its end, or entirely before its start. Any other overlap counts as a cut.
        /// </summary>
        private static bool DoesSelectionRangeNotBreakField(SelectionRange selectionRange,
            DocumentPosition fieldStartPosition, DocumentPosition fieldEndPosition)
        {
            var selStart = selectionRange.StartPosition;
            var selEnd = selectionRange.EndPosition;

            if (selStart.IsLessEqualThan(fieldStartPosition) && fieldEndPosition.IsLessEqualThan(selEnd))
            {
                return true;
            }

            // A range that only touches the field, starting at its end or ending at its start,
            // does not break it.
            if (selStart >= fieldEndPosition)
            {
                return true;
            }

            if (selEnd <= fieldStartPosition)
            {
                return true;
            }

            return false;
        }
    }
}

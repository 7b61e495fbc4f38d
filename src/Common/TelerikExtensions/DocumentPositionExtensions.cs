/*
 * Helpers on rich-text document positions: finding the table cell around a position, stepping back
 * off an annotation marker at a cell's end, and a comparison that tolerates a one-step overshoot.
 * Only TryMoveFromCellEndSymbolToCellContentEnd changes its argument. The comparison works on a
 * copy.
 */
using System;
using System.Windows;
using Telerik.Windows.Documents;
using Telerik.Windows.Documents.Model;

namespace Common.TelerikExtensions
{
    public static class DocumentPositionExtensions
    {
        /// <summary>
        /// Throws for a position outside any table, so callers check IsPositionInsideTable first or
        /// expect the exception.
        /// </summary>
        public static TableCell GetAssociatedTableCell(this DocumentPosition documentPosition)
        {
            if (!documentPosition.IsPositionInsideTable)
            {
                throw new InvalidOperationException("Document position is outside of a table");
            }
            return documentPosition.GetCurrentTableCellBox().AssociatedTableCell;
        }

        /// <summary>
        /// Moves the given position in place, by one step, and returns that same instance. It moves
        /// only if the position is at a cell end, the paragraph has more than one inline, and the
        /// inline before the current one is an annotation marker; otherwise the position is
        /// returned unchanged.
        /// </summary>
        public static  DocumentPosition TryMoveFromCellEndSymbolToCellContentEnd(this DocumentPosition documentPosition)
        {
            if (documentPosition.IsPositionAtTableCellEnd)
            {
                var countInlines = documentPosition.GetCurrentParagraph().Inlines.Count;
                if (countInlines > 1)
                {
                    var previousSibling = documentPosition.GetCurrentInline().PreviousSibling;
                    if (previousSibling is AnnotationMarkerBase)
                    {
                        documentPosition.MoveToPrevious();
                    }
                }
            }
            return documentPosition;
        }

        /// <summary>
        /// True when a is at or before b, or when a lies one step past b, since the step-back copy
        /// of a is then compared.
        /// </summary>
        public static bool IsLessEqualThan(this DocumentPosition a, DocumentPosition b)
        {
            return a <= b || a.GetPreviousPosition() <= b;
        }

        /// <summary>
        /// Copies the position first, so the caller's position is not moved.
        /// </summary>
        private static DocumentPosition GetPreviousPosition(this DocumentPosition documentPosition)
        {
            var previousPosition = new DocumentPosition(documentPosition);
            previousPosition.MoveToPrevious();
            return previousPosition;
        }
    }
}

/*
 * Widens a selection one step at a time: the start moves back and the end moves forward. A step is
 * undone when it leaves the position equal to the old one, crosses into another table cell, leaves
 * or enters a table, or lands on the tag range inline facing it: an end marker for the start, a
 * start marker for the end. The two move methods change the position passed in and return whether
 * the step was kept. SearchTextBoundary works on copies and leaves its input untouched.
 */
using System;
using Common.Extensions;
using Data;
using Data.Interfaces;
using Tagging.Contracts;
using Telerik.Windows.Documents;

namespace Tagging
{
    internal sealed class DocumentPositionNavigationService: IDocumentPositionNavigationService
    {
        public bool MoveToNewStartPosition(DocumentPosition startPosition)
        {
            // A copy is kept so an invalid step can be rolled back; on false the caller's position
            // is back where it started.
            var oldPosition = new DocumentPosition(startPosition);
            startPosition.MoveToPrevious();

            if (IsNewPositionInvalid<DataTagAnnotationRangeEnd>(startPosition, oldPosition))
            {
                startPosition.MoveToPosition(oldPosition);
                return false;
            }

            return true;
        }

        public bool MoveToNewEndPosition(DocumentPosition endPosition)
        {
            var oldPosition = new DocumentPosition(endPosition);
            endPosition.MoveToNext();

            if (IsNewPositionInvalid<DataTagAnnotationRangeStart>(endPosition, oldPosition))
            {
                endPosition.MoveToPosition(oldPosition);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns the last position for which canTextBeParsed held, starting from a copy of
        /// position; if the check fails at once, a copy of position itself is returned. After a
        /// move to a position that doesn't parse, one more move is tried before the loop gives up.
        /// </summary>
        public DocumentPosition SearchTextBoundary(DocumentPosition position, Func<DocumentPosition, bool> canTextBeParsed, Func<DocumentPosition, bool> movePositionToEnlargeSelection)
        {
            var usableDocumentPosition = new DocumentPosition(position);
            var returnDocumentPosition = new DocumentPosition(position);

            while (canTextBeParsed(usableDocumentPosition))
            {
                returnDocumentPosition = new DocumentPosition(usableDocumentPosition);

                // Example: p0 parses and is saved, and the move reaches p1, which doesn't parse,
                // so a second move reaches p2; if p2 parses the next pass saves it, otherwise the
                // while test ends the loop and p0 is returned.
                if (!movePositionToEnlargeSelection(usableDocumentPosition)
                    || (!canTextBeParsed(usableDocumentPosition) && !movePositionToEnlargeSelection(usableDocumentPosition)))
                {
                    break;
                }
            }

            return returnDocumentPosition;
        }

        private static bool IsNewPositionInvalid<T>(DocumentPosition newPosition, DocumentPosition oldPosition) where T: IAnchorPresenter
        {
            return IsPositionInNewCell(newPosition, oldPosition)
                || newPosition == oldPosition
                || DoesPositionPointToTagBoundary<T>(newPosition)
                || !(newPosition.IsPositionInsideTable == oldPosition.IsPositionInsideTable);
        }

        private static bool DoesPositionPointToTagBoundary<T>(DocumentPosition position) where T: IAnchorPresenter
        {
            return position.GetCurrentInline() is T;
        }

        /// <summary>
        /// Only true when both positions are inside a table; a cell change is detected by comparing
        /// each one's first and last cell positions, found on copies so neither input moves.
        /// </summary>
        private static bool IsPositionInNewCell(DocumentPosition newPosition, DocumentPosition oldPosition)
        {
            return oldPosition.IsPositionInsideTable && newPosition.IsPositionInsideTable &&
                   (GetFirstPositionInTableCell(oldPosition) != GetFirstPositionInTableCell(newPosition) ||
                    GetLastPositionInTableCell(oldPosition) != GetLastPositionInTableCell(newPosition));
        }

        private static DocumentPosition GetFirstPositionInTableCell(DocumentPosition position)
        {
            var firstPosition = new DocumentPosition(position);
            firstPosition.MoveToFirstPositionInTableCell();

            return firstPosition;
        }

        private static DocumentPosition GetLastPositionInTableCell(DocumentPosition position)
        {
            var lastPosition = new DocumentPosition(position);
            lastPosition.MoveToLastPositionInTableCell();

            return lastPosition;
        }
    }
}

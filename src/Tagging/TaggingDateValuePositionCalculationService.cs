/*
 * Widens a date selection to the whole run of text between formatting symbols. Copies of the given
 * positions are first snapped to word boundaries. The start then steps back one word at a time and
 * the end steps forward until a formatting symbol or a move that makes no progress stops them. The
 * input positions are never moved.
 */
using Tagging.Contracts;
using Telerik.Windows.Documents;
using Telerik.Windows.Documents.Layout;

namespace Tagging
{
    internal sealed class TaggingDateValuePositionCalculationService : ITaggingDateValuePositionCalculationService
    {
        public (DocumentPosition newStartPosition, DocumentPosition newEndPosition) CalculateDateTagPositions(DocumentPosition startPosition, DocumentPosition endPosition)
        {
            var newStartPosition = new DocumentPosition(startPosition);
            var newEndPosition = new DocumentPosition(endPosition);

            newStartPosition.MoveToCurrentWordStart();
            newEndPosition.MoveToCurrentWordEnd();

            MoveToNewStartPosition(newStartPosition);
            MoveToNewEndPosition(newEndPosition);

            return (newStartPosition, newEndPosition);
        }

        private static void MoveToNewStartPosition(DocumentPosition position)
        {
            // The check is made on a copy, so the start stops just after a formatting symbol
            // rather than on it.
            while (CanMoveToPreviousPosition(position))
            {
                position.MoveToPrevious();
                position.MoveToCurrentWordStart();
            }
        }

        private static bool CanMoveToPreviousPosition(DocumentPosition position)
        {
            var previousPosition = new DocumentPosition(position);
            return previousPosition.MoveToPrevious() && !DoesPositionPointToFormattingSymbol(previousPosition);
        }

        private static void MoveToNewEndPosition(DocumentPosition position)
        {
            while (!DoesPositionPointToFormattingSymbol(position))
            {
                if (position.CurrentPositionHandler.CanMoveToNext)
                    position.MoveToNext();
                var oldPosition = new DocumentPosition(position);
                position.MoveToCurrentWordEnd();
                // If the word-end move leaves the position unchanged, as at the document end, the
                // loop stops here.
                if (position == oldPosition)
                    break;
            }
        }

        private static bool DoesPositionPointToFormattingSymbol(DocumentPosition position)
        {
            // The end loop tests the position itself, so the end lands on a formatting symbol
            // while the start stops after one.
            return position.GetCurrentInlineBox() is FormattingSymbolLayoutBox;
        }
    }
}

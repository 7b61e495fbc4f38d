/*
 * Decides whether a position sits at a paragraph edge, treating bookmark markers and empty spans
 * as having no width. A copy is moved to the edge and then inward past empty items to find a
 * reference position. The given position passes if walking from it towards the edge over empty
 * items reaches that reference, or if moving it inward past empty items lands on it. Subclasses
 * choose the edge and the direction of each move.
 */
using Telerik.Windows.Documents;
using Telerik.Windows.Documents.Model;

namespace Tagging.TagPlacementValidation.PositionValidators
{
    internal abstract class EdgePositionValidatorBase : IEdgePositionValidator
    {
        protected abstract void MoveToParagraphEdge(DocumentPosition position);
        protected abstract bool MoveTowardsEdge(DocumentPosition localPosition);
        protected abstract bool MoveAwayFromEdge(DocumentPosition position);
        /// <summary>
        /// Must return true when the first position lies farther inside the paragraph than the
        /// second.
        /// </summary>
        protected abstract bool IsPositionMoreDistantFromEdge(DocumentPosition position, DocumentPosition positionComparingTo);

        public bool Validate(DocumentPosition position)
        {
            return IsPositionAtParagraphEdge(position);
        }

        private bool IsPositionAtParagraphEdge(DocumentPosition position)
        {
            DocumentPosition firstNonEmptyPositionAtParagraphEdge = GetFirstNonEmptyPositionAtParagraphEdge(position);
            DocumentPosition nearestNonEmptyPosition = GetNearestNonEmptyPosition(position, firstNonEmptyPositionAtParagraphEdge);

            return AreEqualPositions(nearestNonEmptyPosition, firstNonEmptyPositionAtParagraphEdge);
        }

        private DocumentPosition GetFirstNonEmptyPositionAtParagraphEdge(DocumentPosition position)
        {
            var firstNonEmptyPositionAtParagraphEdge = new DocumentPosition(position);
            MoveToParagraphEdge(firstNonEmptyPositionAtParagraphEdge);
            MoveToFirstNonEmptyPosition(firstNonEmptyPositionAtParagraphEdge);

            return firstNonEmptyPositionAtParagraphEdge;
        }

        /// <summary>
        /// The empty-bodied do-while does its work in the condition: it steps away from the edge
        /// while the current item is empty. It stops at the first non-empty item or when a move
        /// fails at a boundary.
        /// </summary>
        private void MoveToFirstNonEmptyPosition(DocumentPosition position)
        {
            do
            {
            } while (IsEmpty(position) && MoveAwayFromEdge(position));
        }

        private bool IsEmpty(DocumentPosition position)
        {
            return IsBookmark(position) || IsEmptySpan(position);
        }

        private bool IsBookmark(DocumentPosition position)
        {
            return position.GetCurrentInline() is IBookmarkRangeMarker;
        }

        private bool IsEmptySpan(DocumentPosition position)
        {
            // Positions not handled by a span box never count as empty spans.
            return (position.CurrentPositionHandler as SpanBoxPositionHandler)?.CurrentSpanBox.Text == string.Empty;
        }

        /// <summary>
        /// If the position can walk back to the reference, the reference itself is returned.
        /// Otherwise the caller's position object is moved inward and returned, so the argument
        /// changes.
        /// </summary>
        private DocumentPosition GetNearestNonEmptyPosition(DocumentPosition position, DocumentPosition firstNonEmptyPositionInParagraph)
        {
            if (IsEmptyPositionAdjacentToParagraphEdge(position, firstNonEmptyPositionInParagraph))
            {
                return firstNonEmptyPositionInParagraph;
            }

            MoveToFirstNonEmptyPosition(position);

            return position;
        }

        /// <summary>
        /// Walks a copy towards the edge and stops at a non-empty item, once it is no longer
        /// farther than the reference, or when a move fails. It then tests whether the copy landed
        /// on the reference.
        /// </summary>
        private bool IsEmptyPositionAdjacentToParagraphEdge(DocumentPosition position, DocumentPosition firstNonEmptyPositionInParagraph)
        {
            var localPosition = new DocumentPosition(position);

            do
            {
            } while (IsEmpty(localPosition) && ShouldMoveTowardsEdge(localPosition, firstNonEmptyPositionInParagraph) && MoveTowardsEdge(localPosition));

            return AreEqualPositions(localPosition, firstNonEmptyPositionInParagraph);
        }

        private bool ShouldMoveTowardsEdge(DocumentPosition localPosition, DocumentPosition firstNonEmptyPositionInParagraph)
        {
            return IsPositionMoreDistantFromEdge(localPosition, firstNonEmptyPositionInParagraph) || IsEmptySpanAdjacentToParagraphEdge(localPosition, firstNonEmptyPositionInParagraph);
        }

        private bool IsEmptySpanAdjacentToParagraphEdge(DocumentPosition localPosition, DocumentPosition firstNonEmptyPositionInParagraph)
        {
            // Covers an empty span that CompareTo ranks level with the reference but that the !=
            // operator still treats as different, so the walk keeps stepping across it.
            return IsEmptySpan(localPosition) && localPosition.CompareTo(firstNonEmptyPositionInParagraph) == 0 && localPosition != firstNonEmptyPositionInParagraph;
        }

        /// <summary>
        /// Virtual so a subclass can accept extra pairs as equal.
        /// </summary>
        protected virtual bool AreEqualPositions(DocumentPosition position, DocumentPosition otherPosition)
        {
            return position == otherPosition;
        }
    }
}

/*
 * Edge check for the end of a paragraph. The edge is the last position, MoveToNext steps towards
 * it, MoveToPrevious steps away, and earlier positions count as farther from it.
 */
using Telerik.Windows.Documents;

namespace Tagging.TagPlacementValidation.PositionValidators
{
    internal sealed class EndPositionValidator : EdgePositionValidatorBase, IEndPositionValidator
    {
        private const string LineBreakSymbol = "¶";

        protected override void MoveToParagraphEdge(DocumentPosition position)
        {
            position.MoveToLastPositionInParagraph();
        }

        protected override bool MoveTowardsEdge(DocumentPosition localPosition)
        {
            return localPosition.MoveToNext();
        }

        protected override bool MoveAwayFromEdge(DocumentPosition position)
        {
            return position.MoveToPrevious();
        }

        protected override bool IsPositionMoreDistantFromEdge(DocumentPosition position, DocumentPosition positionComparingTo)
        {
            return position < positionComparingTo;
        }

        /// <summary>
        /// Two positions also count as equal when both sit on a span whose text is the ¶ symbol.
        /// That lets a position on that span match the reference even when the two position objects
        /// differ.
        /// </summary>
        protected override bool AreEqualPositions(DocumentPosition position, DocumentPosition otherPosition)
        {
            return base.AreEqualPositions(position, otherPosition) || IsLineBreakSymbolSpan(position) && IsLineBreakSymbolSpan(otherPosition);
        }

        private bool IsLineBreakSymbolSpan(DocumentPosition position)
        {
            return (position.CurrentPositionHandler as SpanBoxPositionHandler)?.CurrentSpanBox.Text == LineBreakSymbol;
        }
    }
}

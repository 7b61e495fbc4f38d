/*
 * Edge check for the start of a paragraph. The edge is the first position, MoveToPrevious steps
 * towards it, MoveToNext steps away, and later positions count as farther from it.
 */
using Telerik.Windows.Documents;

namespace Tagging.TagPlacementValidation.PositionValidators
{
    internal sealed class StartPositionValidator : EdgePositionValidatorBase, IStartPositionValidator
    {
        protected override void MoveToParagraphEdge(DocumentPosition position)
        {
            position.MoveToFirstPositionInParagraph();
        }

        protected override bool MoveTowardsEdge(DocumentPosition localPosition)
        {
            return localPosition.MoveToPrevious();
        }

        protected override bool MoveAwayFromEdge(DocumentPosition position)
        {
            return position.MoveToNext();
        }

        protected override bool IsPositionMoreDistantFromEdge(DocumentPosition position, DocumentPosition positionComparingTo)
        {
            return position > positionComparingTo;
        }
    }
}

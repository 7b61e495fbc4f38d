/*
 * Computes new start and end positions for a date tag from the given Telerik document positions.
 */
using Telerik.Windows.Documents;

namespace Tagging.Contracts
{
    public interface ITaggingDateValuePositionCalculationService
    {
        (DocumentPosition newStartPosition, DocumentPosition newEndPosition) CalculateDateTagPositions(DocumentPosition startPosition, DocumentPosition endPosition);
    }
}

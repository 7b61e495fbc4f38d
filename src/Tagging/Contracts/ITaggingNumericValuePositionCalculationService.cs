/*
 * Computes new start and end positions for a numeric tag from given Telerik positions, taxonomy
 * id, data type and format provider.
 */
using System;
using Telerik.Windows.Documents;

namespace Tagging.Contracts
{
    public interface ITaggingNumericValuePositionCalculationService
    {
        (DocumentPosition newStartPosition, DocumentPosition newEndPosition) CalculateNumericTagPositions(DocumentPosition startPosition, DocumentPosition endPosition, string taxonomyId, string dataType, IFormatProvider formatProvider);
    }
}

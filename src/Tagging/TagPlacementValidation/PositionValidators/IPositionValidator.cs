/*
 * Validation step over a start and an end document position, returning a step result.
 */
using Telerik.Windows.Documents;

namespace Tagging.TagPlacementValidation.PositionValidators
{
	internal interface IPositionValidator
	{
		ITagPlacementValidationStepResult Validate(DocumentPosition startPosition, DocumentPosition endPosition);
	}
}

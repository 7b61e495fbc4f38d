/*
 * Validates a tag placement between two document positions for a given
 * TagPlacementValidationContext.
 */
using Tagging.Contracts.TagPlacementValidation;
using Telerik.Windows.Documents;

namespace Tagging.TagPlacementValidation
{
	internal interface ITagPlacementValidator
	{
		ITagPlacementValidationResult Validate(DocumentPosition startPosition, DocumentPosition endPosition, TagPlacementValidationContext validationContext);
	}
}

/*
 * Validation step over a start and an end paragraph, returning a step result.
 */
using Telerik.Windows.Documents.Model;

namespace Tagging.TagPlacementValidation.ParagraphValidators
{
	internal interface IParagraphValidator
	{
		ITagPlacementValidationStepResult Validate(Paragraph startParagraph, Paragraph endParagraph);
	}
}

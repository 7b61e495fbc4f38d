/*
 * Holds one validation step's outcome: whether it is valid, whether a failure excludes or expands
 * the tag, and a message for a given context.
 */
namespace Tagging.TagPlacementValidation
{
	internal interface ITagPlacementValidationStepResult
	{
		bool IsValid { get; }
		bool ShouldFailureResultInTagExclusion { get; }
		bool ShouldFailureResultInTagExpansion { get; }

		string GetValidationMessage(string context);
	}
}

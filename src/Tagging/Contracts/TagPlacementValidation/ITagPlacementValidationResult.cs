/*
 * Declares the result of a tag placement check: a validity flag and a message that is never null.
 */
namespace Tagging.Contracts.TagPlacementValidation
{
    using JetBrains.Annotations;

    public interface ITagPlacementValidationResult
    {
        bool IsValid { get; }

        [NotNull]
        string GetValidationMessage();
    }
}

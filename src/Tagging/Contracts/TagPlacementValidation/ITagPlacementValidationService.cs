/*
 * Declares tag placement checks for a Telerik document, either for the current selection or for an
 * existing tag given by start and end positions; both return a non-null result.
 */
namespace Tagging.Contracts.TagPlacementValidation
{
    using JetBrains.Annotations;
    using Telerik.Windows.Documents;
    using Telerik.Windows.Documents.Selection;

    public interface ITagPlacementValidationService
    {
        [NotNull]
        ITagPlacementValidationResult ValidateSelection([NotNull] DocumentSelection selection);

        [NotNull]
        ITagPlacementValidationResult ValidateExistingTag(
            [NotNull] DocumentPosition startPosition,
            [NotNull] DocumentPosition endPosition);
    }
}

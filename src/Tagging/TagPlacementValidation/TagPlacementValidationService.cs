/*
 * Entry points for placement checks, one for a selection when inserting a tag and one for the
 * bounds of an existing tag. Both delegate to the injected validator, differing only in the
 * context they pass, which controls whether instructions are added to the message.
 */
using System.Linq;
using Tagging.Contracts.TagPlacementValidation;
using EnsureThat;
using Telerik.Windows.Documents.Selection;

namespace Tagging.TagPlacementValidation
{
    internal sealed class TagPlacementValidationService : ITagPlacementValidationService
    {
        private readonly ITagPlacementValidator _tagPlacementValidator;

        public TagPlacementValidationService(ITagPlacementValidator tagPlacementValidator)
        {
            Ensure.That(tagPlacementValidator, nameof(tagPlacementValidator)).IsNotNull();

            _tagPlacementValidator = tagPlacementValidator;
        }

        public ITagPlacementValidationResult ValidateSelection(DocumentSelection selection)
        {
            Ensure.That(selection, nameof(selection)).IsNotNull();

            // An empty selection always succeeds without reaching the validator.
            if (selection.IsEmpty)
            {
                return TagPlacementValidationResult.CreateValidationSuccess();
            }

            // With several ranges, only the outer bounds are checked: the first range's start and
            // the last range's end, so any gaps between ranges fall inside the checked span.
            Telerik.Windows.Documents.DocumentPosition startPosition = selection.Ranges.First().StartPosition;
            Telerik.Windows.Documents.DocumentPosition endPosition = selection.Ranges.Last().EndPosition;

            return _tagPlacementValidator.Validate(startPosition, endPosition, TagPlacementValidationContext.TagInsertion);
        }

        public ITagPlacementValidationResult ValidateExistingTag(
            Telerik.Windows.Documents.DocumentPosition startPosition,
            Telerik.Windows.Documents.DocumentPosition endPosition)
        {
            Ensure.That(startPosition, nameof(startPosition)).IsNotNull();
            Ensure.That(endPosition, nameof(endPosition)).IsNotNull();

            return _tagPlacementValidator.Validate(startPosition, endPosition, TagPlacementValidationContext.TagValidation);
        }
    }
}

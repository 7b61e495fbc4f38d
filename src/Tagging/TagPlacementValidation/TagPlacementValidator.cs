/*
 * Runs the full placement check for a tag between two positions. If both ends fall in one
 * paragraph, the check passes at once. Otherwise the position step runs first, then one step per
 * paragraph validator in array order, and every step runs regardless of earlier failures. The
 * collected results and the context go to an injected factory that builds the final result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tagging.Contracts.TagPlacementValidation;
using Tagging.TagPlacementValidation.ParagraphValidators;
using Tagging.TagPlacementValidation.PositionValidators;
using EnsureThat;

namespace Tagging.TagPlacementValidation
{
    internal sealed class TagPlacementValidator : ITagPlacementValidator
    {
        private readonly IPositionValidator _positionValidator;
        private readonly IEnumerable<IParagraphValidator> _paragraphValidators;
        /// <summary>
        /// Injected so the caller decides how steps and context become a result object.
        /// </summary>
        private readonly Func<IEnumerable<ITagPlacementValidationStepResult>, TagPlacementValidationContext, ITagPlacementValidationResult> _validationResultFactory;

        public TagPlacementValidator(
            IPositionValidator positionValidator,
            IParagraphValidator[] paragraphValidators,
            Func<IEnumerable<ITagPlacementValidationStepResult>, TagPlacementValidationContext, ITagPlacementValidationResult> validationResultFactory)
        {
            Ensure.That(positionValidator, nameof(positionValidator)).IsNotNull();
            Ensure.That(paragraphValidators, nameof(paragraphValidators)).IsNotNull();
            Ensure.That(validationResultFactory, nameof(validationResultFactory)).IsNotNull();

            _positionValidator = positionValidator;
            _paragraphValidators = paragraphValidators;
            _validationResultFactory = validationResultFactory;
        }

        public ITagPlacementValidationResult Validate(
            Telerik.Windows.Documents.DocumentPosition startPosition,
            Telerik.Windows.Documents.DocumentPosition endPosition,
            TagPlacementValidationContext validationContext)
        {
            Telerik.Windows.Documents.Model.Paragraph startParagraph = startPosition.GetCurrentParagraphBox().AssociatedParagraph;
            Telerik.Windows.Documents.Model.Paragraph endParagraph = endPosition.GetCurrentParagraphBox().AssociatedParagraph;

            // Compares the paragraphs found through each position's paragraph box by reference.
            // Ends in one paragraph skip both the edge checks and the paragraph checks.
            if (startParagraph == endParagraph)
            {
                return TagPlacementValidationResult.CreateValidationSuccess();
            }

            // The position result always comes first, so its message leads the combined text.
            var validationStepResults = new List<ITagPlacementValidationStepResult>
            {
                _positionValidator.Validate(startPosition, endPosition)
            };

            validationStepResults.AddRange(_paragraphValidators.Select(v => v.Validate(startParagraph, endParagraph)));

            return _validationResultFactory.Invoke(validationStepResults, validationContext);
        }
    }
}

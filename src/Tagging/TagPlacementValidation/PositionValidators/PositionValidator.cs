/*
 * Builds one step result that passes only when the start position passes the start validator and
 * the end position passes the end validator. A failure asks for the tag to be expanded, never
 * excluded.
 */
using Tagging.Contracts.TagPlacementValidation;
using Tagging.Properties;
using EnsureThat;

namespace Tagging.TagPlacementValidation.PositionValidators
{
    internal sealed class PositionValidator : IPositionValidator
    {
        private readonly IStartPositionValidator _startPositionValidator;
        private readonly IEndPositionValidator _endPositionValidator;

        public PositionValidator(IStartPositionValidator startPositionValidator, IEndPositionValidator endPositionValidator)
        {
            Ensure.That(startPositionValidator, nameof(startPositionValidator)).IsNotNull();
            Ensure.That(endPositionValidator, nameof(endPositionValidator)).IsNotNull();

            _startPositionValidator = startPositionValidator;
            _endPositionValidator = endPositionValidator;
        }

        public ITagPlacementValidationStepResult Validate(Telerik.Windows.Documents.DocumentPosition startPosition, 
            Telerik.Windows.Documents.DocumentPosition endPosition)
        {
            Ensure.That(startPosition, nameof(startPosition)).IsNotNull();
            Ensure.That(endPosition, nameof(endPosition)).IsNotNull();

            // The flags are fixed: exclusion false, expansion true. The message is a format string
            // filled later with the context description.
            return new TagPlacementValidationStepResult(ValidatePositions(startPosition, endPosition),
                Resources.TagPlacementValidationSpannedTagDoesNotContainWholeParagraphs,
                false,
                true);
        }

        /// <summary>
        /// Short-circuits, so the end validator is skipped when the start check fails. This matters
        /// because an edge check can move the position object it is given.
        /// </summary>
        private bool ValidatePositions(Telerik.Windows.Documents.DocumentPosition startPosition, Telerik.Windows.Documents.DocumentPosition endPosition)
        {
            return _startPositionValidator.Validate(startPosition) && _endPositionValidator.Validate(endPosition);
        }
    }
}

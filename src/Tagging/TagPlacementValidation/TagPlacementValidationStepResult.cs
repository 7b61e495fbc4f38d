/*
 * Holds one validation step: its verdict, a composite format string, and two flags telling the
 * combined result whether a failure should exclude or expand the tag.
 */
using EnsureThat;

namespace Tagging.TagPlacementValidation
{
    internal sealed class TagPlacementValidationStepResult : ITagPlacementValidationStepResult
    {
        private readonly string _validationFormattingMessage;

        public TagPlacementValidationStepResult(
            bool isValid,
            string validationFormattingMessage,
            bool shouldFailureResultInTagExclusion,
            bool shouldFailureResultInTagExpansion)
        {
            // A null, empty or whitespace message is rejected, so every step has text to format.
            Ensure.That(validationFormattingMessage, nameof(validationFormattingMessage)).IsNotNullOrWhiteSpace();

            IsValid = isValid;
            _validationFormattingMessage = validationFormattingMessage;
            ShouldFailureResultInTagExclusion = shouldFailureResultInTagExclusion;
            ShouldFailureResultInTagExpansion = shouldFailureResultInTagExpansion;
        }

        public bool IsValid { get; }
        public bool ShouldFailureResultInTagExclusion { get; }
        public bool ShouldFailureResultInTagExpansion { get; }

        public string GetValidationMessage(string context)
        {
            Ensure.That(context, nameof(context)).IsNotNull();

            // The context text fills placeholder {0}. A format string that uses a higher
            // placeholder index makes string.Format throw a FormatException.
            return string.Format(_validationFormattingMessage, context);
        }
    }
}

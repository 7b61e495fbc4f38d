/*
 * Template for paragraph validators. Validate rejects null paragraphs, then builds a step result
 * from four hooks the subclass supplies: its pass/fail verdict, its message format, and its two
 * failure-handling flags.
 */
using Telerik.Windows.Documents.Model;
using EnsureThat;

namespace Tagging.TagPlacementValidation.ParagraphValidators
{
    internal abstract class ParagraphValidatorBase : IParagraphValidator
    {
        protected abstract bool ValidateImpl(Paragraph startParagraph, Paragraph endParagraph);

        protected abstract string GetValidationFormattingMessage();

        protected abstract bool ShouldFailureResultInTagExclusion();

        protected abstract bool ShouldFailureResultInTagExpansion();

        /// <summary>
        /// The hooks run in argument order, so ValidateImpl is evaluated before the message and
        /// flags are read, and it is called afresh on every call.
        /// </summary>
        public ITagPlacementValidationStepResult Validate(Paragraph startParagraph, Paragraph endParagraph)
        {
            Ensure.That(startParagraph, nameof(startParagraph)).IsNotNull();
            Ensure.That(endParagraph, nameof(endParagraph)).IsNotNull();

            return new TagPlacementValidationStepResult(
                ValidateImpl(startParagraph, endParagraph),
                GetValidationFormattingMessage(),
                ShouldFailureResultInTagExclusion(),
                ShouldFailureResultInTagExpansion());
        }
    }
}

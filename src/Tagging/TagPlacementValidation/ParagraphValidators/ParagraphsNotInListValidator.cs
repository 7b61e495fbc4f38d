/*
 * Rejects a tag whose first or last paragraph is in a list. Paragraphs between those two ends are
 * not inspected, and a failure marks the tag for exclusion.
 */
using Telerik.Windows.Documents.Model;
using Tagging.Properties;

namespace Tagging.TagPlacementValidation.ParagraphValidators
{
    internal sealed class ParagraphsNotInListValidator : ParagraphValidatorBase
    {
        protected override bool ValidateImpl(Paragraph startParagraph, Paragraph endParagraph)
        {
            return !startParagraph.IsInList && !endParagraph.IsInList;
        }

        protected override string GetValidationFormattingMessage()
        {
            return Resources.TagPlacementValidationParagraphsFromList;
        }

        /// <summary>
        /// When results are combined, exclusion outranks any expansion flag from other steps.
        /// </summary>
        protected override bool ShouldFailureResultInTagExclusion()
        {
            return true;
        }

        protected override bool ShouldFailureResultInTagExpansion()
        {
            return false;
        }
    }
}

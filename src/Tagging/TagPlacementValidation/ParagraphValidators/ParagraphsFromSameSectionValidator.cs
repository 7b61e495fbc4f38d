/*
 * Passes when the first and last paragraphs share the same direct parent, or when both sit in
 * cells of one table. A failure asks for the tag to be excluded, not expanded.
 */
using Telerik.Windows.Documents.Model;
using Tagging.Properties;

namespace Tagging.TagPlacementValidation.ParagraphValidators
{
    internal sealed class ParagraphsFromSameSectionValidator : ParagraphValidatorBase
    {
        protected override bool ValidateImpl(Paragraph startParagraph, Paragraph endParagraph)
        {
            return startParagraph.Parent == endParagraph.Parent || AreCellsFromSameTable(startParagraph.Parent, endParagraph.Parent);
        }

        protected override string GetValidationFormattingMessage()
        {
            return Resources.TagPlacementValidationParagraphsNotFromSameSection;
        }

        protected override bool ShouldFailureResultInTagExclusion()
        {
            return true;
        }

        protected override bool ShouldFailureResultInTagExpansion()
        {
            return false;
        }

        /// <summary>
        /// Climbs two Parent levels from a cell and keeps the result only if it is a Table. A
        /// non-cell element yields null and fails the check. Example: paragraphs in cells of
        /// different rows of one table pass, but those in two separate tables do not.
        /// </summary>
        private bool AreCellsFromSameTable(DocumentElement element, DocumentElement otherElement)
        {
            Table table = (element as TableCell)?.Parent?.Parent as Table;
            Table otherTable = (otherElement as TableCell)?.Parent?.Parent as Table;

            return table != null && otherTable != null && table == otherTable;
        }
    }
}

/*
 * Sets the left indent of a fixed set of paragraph styles, and works only on the current segment.
 */
namespace Services.Presentation.DocumentStyles.StyleIndentation
{
    using System.Collections.Generic;
    using DevExpress.XtraRichEdit.API.Native;

    internal sealed class BasicIndentationUpdater : StyleIndentationUpdaterBase
    {
        /// <summary>
        /// Passing false limits the update to the document's current segment.
        /// </summary>
        public BasicIndentationUpdater() : base(false)
        {
        }

        protected override void ApplyIndentation(Document document, float indentationValue)
        {
            foreach (ParagraphStyle paragraphStyle in document.ParagraphStyles)
            {
                // Styles are matched by exact name through the HashSet's default comparer, so a
                // style whose name differs in case or spacing is skipped.
                if (IndentedStyleNames.Contains(paragraphStyle.Name))
                {
                    paragraphStyle.LeftIndent = indentationValue;
                }
            }
        }

        /// <summary>
        /// The spacing inside these names differs between entries and must match the style names in
        /// the document exactly.
        /// </summary>
        private static readonly ISet<string> IndentedStyleNames =
            new HashSet<string>
            {
                "Normal (i)",
                "No Space(i)",
                "Heading 1(i)",
                "Heading 2(i)",
                "Heading 3(i)"
            };
    }
}

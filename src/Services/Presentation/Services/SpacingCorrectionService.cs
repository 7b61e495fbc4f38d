/*
 * Gives table paragraphs the spacing of the table's style when they still carry the document's
 * default paragraph spacing. Each paragraph within the table's range in the sub-document is
 * checked. A paragraph that uses the first paragraph style, and whose spacing before, spacing
 * after, line spacing type and multiplier all equal the document defaults, gets those four values
 * from the table style.
 */
namespace Services.Presentation.Services
{
    using System.Linq;
    using DevExpress.XtraRichEdit.API.Native;
    using global::Services.Presentation.Contracts;

    internal sealed class SpacingCorrectionService : ISpacingCorrectionService
    {
        public void FixSpacingsInsideTables(
            Document document,
            SubDocument subDocument,
            Table table)
        {
            bool HasDefaultSpacings(Paragraph paragraph, Document t)
            {
                var defaultParagraphProperties = t.DefaultParagraphProperties;

                return paragraph.SpacingBefore == defaultParagraphProperties.SpacingBefore &&
                       paragraph.SpacingAfter == defaultParagraphProperties.SpacingAfter &&
                       paragraph.LineSpacingType == defaultParagraphProperties.LineSpacingType &&
                       paragraph.LineSpacingMultiplier == defaultParagraphProperties.LineSpacingMultiplier;
            }

            void CopySpacingsFromTable(Paragraph paragraph, TableStyle tableStyle)
            {
                paragraph.SpacingBefore = tableStyle.SpacingBefore ?? 0;
                paragraph.SpacingAfter = tableStyle.SpacingAfter ?? 0;
                // Values the table style leaves unset become 0 or the enum default, not the
                // document default.
                paragraph.LineSpacingType = tableStyle.LineSpacingType ?? default(ParagraphLineSpacing);
                paragraph.LineSpacingMultiplier = tableStyle.LineSpacingMultiplier ?? 0;
            }

            var normalParagraphStyle = document.ParagraphStyles.First();
            var style = table.Style;

            foreach (var paragraph in subDocument.Paragraphs.Get(table.Range))
            {
                // Paragraphs with any explicitly changed spacing, or with another style, keep what
                // they have.
                if (paragraph.Style == normalParagraphStyle && HasDefaultSpacings(paragraph, document))
                {
                    CopySpacingsFromTable(paragraph, style);
                }
            }
        }
    }
}

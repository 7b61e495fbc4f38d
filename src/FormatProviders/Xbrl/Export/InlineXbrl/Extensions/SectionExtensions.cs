/*
 * Tests whether a paragraph's index lies within a section's first and last paragraph indexes, with
 * both bounds inclusive.
 */
using XtraModel = DevExpress.XtraRichEdit.Model;

namespace FormatProviders.Xbrl.Export.InlineXbrl.Extensions
{
    internal static class SectionExtensions
    {
        public static bool DoesContainParagraph(this XtraModel.Section section, XtraModel.Paragraph paragraph)
        {
            return section.FirstParagraphIndex <= paragraph.Index &&
                paragraph.Index <= section.LastParagraphIndex;
        }
    }
}

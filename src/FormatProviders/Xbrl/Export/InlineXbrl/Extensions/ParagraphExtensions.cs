/*
 * Paragraph helpers: stepping to the next paragraph in the same piece table, and detecting a
 * table-cell paragraph whose only tab stop is decimal or right aligned.
 */
using XtraModel = DevExpress.XtraRichEdit.Model;

namespace FormatProviders.Xbrl.Export.InlineXbrl.Extensions
{
    internal static class ParagraphExtensions
    {
        public static XtraModel.Paragraph TryGetNextParagraph(this XtraModel.Paragraph paragraph)
        {
            var pieceTable = paragraph.PieceTable;
            var lastParagraphIndex = pieceTable.Paragraphs.Last.Index;
            // Only the last paragraph has no successor, so null comes back for it alone.
            return paragraph.Index >= lastParagraphIndex
                ? null
                : pieceTable.Paragraphs[paragraph.Index + 1];
        }

        public static bool DoesParagraphInCellAndContainDecimalTab(this XtraModel.Paragraph paragraph)
        {
            // A paragraph outside a table cell fails at once, before its tabs are read.
            if (paragraph.GetCell() == null)
            {
                return false;
            }

            var tabs = paragraph.GetTabs();
            // Exactly one tab is required; none, or two or more, return false even when one of
            // them is decimal.
            return tabs.Count == 1 &&
                (tabs[0].Alignment == XtraModel.TabAlignmentType.Decimal ||
                 tabs[0].Alignment == XtraModel.TabAlignmentType.Right);
        }
    }
}

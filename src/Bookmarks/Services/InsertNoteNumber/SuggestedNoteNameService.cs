/*
 * Suggests a note name from the paragraph at the user's selection or caret in a rich-edit
 * document. The paragraph text is read, trimmed, stripped of everything but ASCII letters, digits
 * and whitespace, and cut to at most 80 characters. The selection or caret is saved before the
 * read and set back after it.
 */
using DevExpress.XtraRichEdit.API.Native;
using EnsureThat;
using System;
using System.Linq;
using System.Text.RegularExpressions;

namespace Bookmarks.Services.InsertNoteNumber
{
    internal sealed class SuggestedNoteNameService : ISuggestedNoteNameService
    {
        private const Int32 NoteNameMaxLength = 80;

        public String GetSuggestedNoteNameFromDocumentSelection(Document document)
        {
            EnsureArg.IsNotNull(document, nameof(document));
            return GetFormattedNoteName(GetUnformattedNoteName(document)) ?? String.Empty;
        }

        private String GetFormattedNoteName(String unformattedNoteName)
        {
            // Trim runs before the character removal, so removed symbols can still leave edge
            // spaces. For example, "  Table 4-b: Costs & " becomes "Table 4b Costs ", keeping the
            // space that stood before the removed ampersand.
            var formattedNoteName = RemoveSpecialChars(unformattedNoteName.Trim());
            if (formattedNoteName.Length <= NoteNameMaxLength)
            {
                return formattedNoteName;
            }

            return formattedNoteName.Substring(0, NoteNameMaxLength);
        }

        private static String RemoveSpecialChars(String text)
        {
            return Regex.Replace(text, @"[^0-9a-zA-Z\s]", String.Empty);
        }

        private static String GetUnformattedNoteName(Document document)
        {
            String unformattedNoteName;
            if (document.Selections.Any())
            {
                // Store Current Selection
                var selection = document.Selections.First();
                // Only the first selection is used, and the whole paragraph holding its start is
                // returned, not just the selected text. A selection spanning several paragraphs
                // yields the first of them.
                unformattedNoteName = GetSelectedTextFromOneParagraph(document);
                // Restore Current Selection
                document.Selection = selection;
            }
            else
            {
                var currentCaretPosition = document.CaretPosition;
                unformattedNoteName = GetTextOfCurrentParagraph(document);
                document.CaretPosition = currentCaretPosition;
            }
            return unformattedNoteName;
        }

        private static String GetSelectedTextFromOneParagraph(Document document)
        {
            ParagraphCollection paragraphs = document.Paragraphs;
            Paragraph firstSelectedParagraph = paragraphs.Get(document.Selections.First().Start);
            return document.GetText(firstSelectedParagraph.Range);
        }

        private static String GetTextOfCurrentParagraph(Document document)
        {
            Paragraph currentParagraph = document.Paragraphs.Get(document.CaretPosition);
            return document.GetText(currentParagraph.Range);
        }
    }
}

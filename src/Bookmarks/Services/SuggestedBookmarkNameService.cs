/*
 * Builds a suggested bookmark name from the paragraph holding the start of the first selection, or
 * from the caret's paragraph when there is no selection. The paragraph text is trimmed, stripped
 * of every character that is not an ASCII letter, digit or whitespace, and cut to maxLength. The
 * selection or caret is assigned back afterwards.
 */
using System.Linq;
using System.Text.RegularExpressions;
using DevExpress.XtraRichEdit.API.Native;
using EnsureThat;

namespace Bookmarks.Services
{
    internal sealed class SuggestedBookmarkNameService : ISuggestedBookmarkNameService
    {
        public string GetSuggestedBookmarkNameFromDocumentSelection(Document document, int maxLength)
        {
            Ensure.That(document).IsNotNull();

            var unformattedBookmarkName = GetUnformattedBookmarkName(document);

            return GetFormattedBookmarkName(unformattedBookmarkName, maxLength) ?? string.Empty;
        }

        private static string GetFormattedBookmarkName(string unformattedBookmarkName, int maxLength)
        {
            var textWithSpacesRemoved = unformattedBookmarkName.Trim();
            var textWithoutSpecialChars = RemoveSpecialChars(textWithSpacesRemoved);
            if (textWithoutSpecialChars.Length <= maxLength)
            {
                return textWithoutSpecialChars;
            }

            // Truncation can leave a trailing space, hence the second Trim; e.g. "Chapter 3:
            // Results" with maxLength 10 becomes "Chapter 3 Results", then "Chapter 3 ", then
            // "Chapter 3". A negative maxLength makes Substring throw.
            return textWithoutSpecialChars.Substring(0, maxLength).Trim();
        }

        private static string RemoveSpecialChars(string text)
        {
            return Regex.Replace(text, "[^0-9a-zA-Z\\s]", string.Empty);
        }

        private static string GetUnformattedBookmarkName(Document document)
        {
            string unformattedBookmarkName;

            // The saved selection or caret position is assigned back after the text is read, so
            // the user's selection is as it was before the call.
            if (document.Selections.Any())
            {
                var textSelection = document.Selections.First();
                unformattedBookmarkName = GetSelectedTextFromOneParagraph(document);
                document.Selection = textSelection;
            }
            else
            {
                var caretPosition = document.CaretPosition;
                unformattedBookmarkName = GetTextOfCurrentParagraph(document);
                document.CaretPosition = caretPosition;
            }

            return unformattedBookmarkName;
        }

        private static string GetSelectedTextFromOneParagraph(Document document)
        {
            // Returns the whole paragraph containing the selection's start, not just the selected
            // text.
            return document.GetText(document.Paragraphs.Get(document.Selections.First().Start).Range);
        }

        private static string GetTextOfCurrentParagraph(Document document)
        {
            return document.GetText(document.Paragraphs.Get(document.CaretPosition).Range);
        }
    }
}

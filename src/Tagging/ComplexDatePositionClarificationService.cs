/*
 * Narrows a tagged text span to the date written in or around it. The span is widened by up to two
 * words on each side, and its text is split into runs of word characters. The first three
 * consecutive runs that parse as a date in the current document's format culture define the date.
 * Their offsets in the widened text are turned back into document positions, and the container's
 * positions and text are rewritten. When no date is found, the container's text is emptied and
 * both positions collapse to the end position.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Common.DevExpressExtensions;
using Common.Extensions;
using Data;
using DevExpress.XtraRichEdit.API.Native;
using Services.Contracts.CurrentDocument;

namespace Tagging
{
    internal sealed class ComplexDatePositionClarificationService : IComplexDatePositionClarificationService
    {
        /// <summary>
        /// A part is any run of word characters, digits included; every other character acts as a
        /// separator. For example, "31-Dec-2023" splits into "31", "Dec" and "2023".
        /// </summary>
        private static readonly Regex MeaningfulTextPartRegex = new Regex("(\\w+|\\d+)", RegexOptions.Compiled);
        private readonly ICurrentDocumentService _currentDocumentService;

        public ComplexDatePositionClarificationService(
            ICurrentDocumentService currentDocumentService)
        {
            _currentDocumentService = currentDocumentService;
        }

        public void ClarifyTagDateTextLocation(SplitTagDataTextResult tagDataContainer, DevExpress.XtraRichEdit.API.Native.Document document, string[] datePatterns, TableCell cell)
        {
            // When the tag ends exactly at the cell's end, the end is pulled back one character so
            // the forward scan starts inside the cell's text.
            var endPosition = cell != null && cell.Range.End == tagDataContainer.EndPosition ? cell.Range.End.ToInt() - 1 : tagDataContainer.EndPosition.ToInt();
            // Steps back one so the backward scan starts on the character before the tag; a start
            // of 0 stays 0.
            var startPosition = tagDataContainer.StartPosition.ToInt() >= 1
                ? tagDataContainer.StartPosition.ToInt() - 1
                : tagDataContainer.StartPosition.ToInt();
            var startIndex = GetTwoWordsPositionInDirection(document, startPosition, -1);
            var endIndex = GetTwoWordsPositionInDirection(document, endPosition, 1);
            var stringContainingDate = GetText(document, startIndex, endIndex - startIndex);
            var splitText = GetMeaningfulTextParts(stringContainingDate);
            
            // dayIndex is the index of the first of the three date parts, or -1 when no window
            // parses.
            var dayIndex = GetPossibleDateFromSplitText(splitText, datePatterns);
            if (dayIndex == -1)
            {
                tagDataContainer.Text = string.Empty;
                tagDataContainer.StartPosition = document.CreatePosition(endPosition);
                tagDataContainer.EndPosition = document.CreatePosition(endPosition);
                return;
            }

            (startIndex, endIndex) = CalculateUpdatedDatePosition(document, stringContainingDate, splitText, dayIndex, startIndex);
            tagDataContainer.StartPosition = document.CreatePosition(startIndex);
            tagDataContainer.EndPosition = document.CreatePosition(endIndex);
            tagDataContainer.Text = GetText(document, startIndex, endIndex - startIndex);
        }

        /// <summary>
        /// Counts a word as finished when a separator follows it, and stops after two finished
        /// words. Example, scanning backward over "ab cd ef" from 'f' at 7: 'f' and 'e' form a
        /// word, and the space at 5 closes it (count 1). 'd' and 'c' form another, and the space at
        /// 2 closes it (count 2). The result is 3, the 'c'. Scanning forward, the result is the
        /// separator after the second word.
        /// </summary>
        private static int GetTwoWordsPositionInDirection(DevExpress.XtraRichEdit.API.Native.Document document, int start, int direction)
        {
            var foundTextPart = false;
            var partCounter = 0;

            // The scan never reads position 0 or the last character; when it reaches either bound,
            // the position it stopped at is returned as is.
            for (; start >= 1 && start < document.Length - 1; start += direction)
            {
                var symbol = GetText(document, start, 1);

                // A one-character range that returns longer text without a line break ends the
                // scan at that spot.
                if (!symbol.Contains("\r") && !symbol.Contains("\n") && symbol.Length > 1)
                    break;
                // A line break stops the scan. Backward, the position moves one step right so the
                // break itself is excluded.
                if (string.IsNullOrEmpty(symbol) || symbol.Contains("\r") || symbol.Contains("\n"))
                {
                    if (direction >= 0)
                        break;
                    start += 1;
                    break;
                }
                if (IsSeparator(symbol))
                {
                    if (foundTextPart)
                    {
                        partCounter += 1;
                        foundTextPart = false;
                    }
                }
                else if (!IsSeparator(symbol) && !foundTextPart)
                {
                    foundTextPart = true;
                }

                if (partCounter == 2)
                {
                    if (direction >= 0)
                        break;
                    // With direction -1 this moves one step right, onto the first character of the
                    // second word back.
                    start -= direction;
                    break;
                }
            }

            return start;
        }

        /// <summary>
        /// When either argument keeps its int.MinValue default, the current selection is read
        /// instead; every call in this class passes both.
        /// </summary>
        private static string GetText(DevExpress.XtraRichEdit.API.Native.Document document, int start = int.MinValue, int length = int.MinValue)
        {
            var range = start == int.MinValue || length == int.MinValue ? document.Selection : document.CreateRange(start, length);
            
            return document.GetText(range);
        }
        
        private static bool IsSeparator(string symbol)
        {
            return !MeaningfulTextPartRegex.IsMatch(symbol);
        }

        private static IList<string> GetMeaningfulTextParts(string stringContainingDate)
        {
            return MeaningfulTextPartRegex.Matches(stringContainingDate)
                .ToEnumerable()
                .Where(s => !string.IsNullOrEmpty(s))
                .ToList();
        }

        /// <summary>
        /// Slides a three-part window over the parts, so fewer than three parts always gives -1.
        /// Each window is joined with single spaces before parsing, so "31/12/2023" is tried as "31
        /// 12 2023".
        /// </summary>
        private int GetPossibleDateFromSplitText(IList<string> splitText, string[] datePatterns)
        {
            var dayIndex = -1;
            for (var i = 0; i < splitText.Count - 2; i++)
            {
                var stringToParse = JoinThreeListPartsFromIndex(i, splitText);
                if (TryParseDate(stringToParse, datePatterns, out _))
                {
                    dayIndex = i;
                    break;
                }
            }
            return dayIndex;
        }

        /// <summary>
        /// Exact patterns are tried first, then a general parse; both use the document's format
        /// culture.
        /// </summary>
        private bool TryParseDate(string s, string[] formats, out DateTime date)
        {
            return DateTime.TryParseExact(s, formats, GetCurrentDocumentFormatCultureInfo(), DateTimeStyles.AssumeLocal, out date)
                || DateTime.TryParse(s, GetCurrentDocumentFormatCultureInfo(), DateTimeStyles.AssumeLocal, out date);
        }

        private CultureInfo GetCurrentDocumentFormatCultureInfo()
        {
            // A culture is built from the current document's FormatCulture name on each call.
            return new CultureInfo(_currentDocumentService.CurrentDocument.FormatCulture);
        }

        private static string JoinThreeListPartsFromIndex(int index, IList<string> splitText)
        {
            return string.Join(" ", splitText[index], splitText[index + 1], splitText[index + 2]);
        }

        /// <summary>
        /// The relative offsets are shifted by the widened start, with the start moved one extra
        /// step left unless it is already 0. The text of that range is then checked once: if it
        /// does not end with the last date part the end drops by one, and if it does not start with
        /// the first part the start advances by one.
        /// </summary>
        private static (int startIndex, int endIndex) CalculateUpdatedDatePosition(DevExpress.XtraRichEdit.API.Native.Document document, string text, IList<string> splitText, int dayIndex,
            int start)
        {
            var (relativeStartPosition, relativeEndPosition) = CalculateRelativeDatePosition(text, splitText, dayIndex);
            var startIndex = start + relativeStartPosition == 0 ? 0 : start + relativeStartPosition - 1;
            var endIndex = start + relativeEndPosition;
            var textToCheck = GetText(document, startIndex, endIndex - startIndex);
            if (!textToCheck.EndsWith(splitText[dayIndex + 2]))
            {
                endIndex--;
            }

            if (!textToCheck.StartsWith(splitText[dayIndex]))
            {
                startIndex++;
            }

            return (startIndex, endIndex);
        }

        private static (int relativeStartPosition, int relativeEndPosition) CalculateRelativeDatePosition(string stringContainingDate,
            IList<string> splitText, int dayIndex)
        {
            var relativeEndPosition = CalculateRelativeDateEndPosition(stringContainingDate, splitText, dayIndex);
            var relativeStartPosition = CalculateRelativeDateStartPosition(stringContainingDate, splitText, dayIndex, relativeEndPosition);

            return (relativeStartPosition, relativeEndPosition);
        }

        /// <summary>
        /// Finds where the last part ends, skipping earlier copies of it that sit before the first
        /// part. Example, "2023 as at 31 December 2023": "2023" at 0 precedes "31" at 11, so it is
        /// removed (yearLength 4). The next "2023" is at 19, and the result is 19 + 4 + 4 = 27, the
        /// original end.
        /// </summary>
        private static int CalculateRelativeDateEndPosition(string stringContainingDate, IList<string> splitText, int dayIndex)
        {
            var startDay = stringContainingDate.IndexOf(splitText[dayIndex]);
            var endDay = stringContainingDate.IndexOf(splitText[dayIndex + 2]);
            var yearLength = 0;
            while (endDay < startDay)
            {
                stringContainingDate = stringContainingDate.Remove(endDay, splitText[dayIndex + 2].Length);
                yearLength += splitText[dayIndex + 2].Length;
                endDay = stringContainingDate.IndexOf(splitText[dayIndex + 2]);
                startDay = stringContainingDate.IndexOf(splitText[dayIndex]);
            }

            endDay += yearLength + splitText[dayIndex + 2].Length;

            return endDay;
        }

        /// <summary>
        /// Moves past copies of the first part until the text from it up to the end starts with the
        /// exact date window. Example, "1 of 1 March 2023" with window "1 March 2023": "1 of 1"
        /// differs, so the "1" at 0 is removed. Then "1 March 2023" matches at 4, and adding the
        /// removed length gives 5.
        /// </summary>
        private static int CalculateRelativeDateStartPosition(string stringContainingDate, IList<string> splitText, int dayIndex, int end)
        {
            var startDay = stringContainingDate.IndexOf(splitText[dayIndex]);
            var currentMonthLength = 0;
            var initialText = JoinThreeListPartsFromIndex(dayIndex, splitText);
            while (TryGetPossibleParsingTextParts(stringContainingDate, startDay, end - startDay, out var result) && result != initialText)
            {
                stringContainingDate = stringContainingDate.Remove(startDay, splitText[dayIndex].Length);
                currentMonthLength += splitText[dayIndex].Length;
                end = stringContainingDate.IndexOf(splitText[dayIndex + 2]) + splitText[dayIndex + 2].Length;
                startDay = stringContainingDate.IndexOf(splitText[dayIndex]);
            }

            startDay += currentMonthLength;

            return startDay;
        }

        /// <summary>
        /// Returns false when the substring holds two parts or fewer; otherwise result is its first
        /// three parts joined with spaces.
        /// </summary>
        internal static bool TryGetPossibleParsingTextParts(string stringContainingDate, int start, int length, out string result)
        {
            var possibleTextParts = GetMeaningfulTextParts(stringContainingDate.Substring(start, length));
            result = string.Empty;

            if (possibleTextParts.Count <= 2)
                return false;

            result = JoinThreeListPartsFromIndex(0, possibleTextParts);

            return true;
        }
    }
}

/*
 * Keeps the caret beside the same digit after a number's text changes, for example when group
 * separators are added or removed. It counts the digits between the old caret and an anchor in the
 * old text. It then walks back that many digits from the matching anchor in the new text; only
 * digits are counted.
 */
using System;

namespace Common.Services
{
    public sealed class NumberCaretCalculator
    {
        public int CalculateCurrentCaretPosition(string previousText, int previousCaretPosition, string currentText, string decimalSeparator)
        {
            var separatorIndex = previousText.IndexOf(decimalSeparator, StringComparison.InvariantCulture);
            // With no separator, or with the caret past it, the anchor is the text's end. For
            // example, "12.34" with caret 4 counts one digit, and in "12.345" the walk back ends
            // at index 5.
            if (separatorIndex == -1 || separatorIndex < previousCaretPosition)
            {
                var digitCounter = GetDigitCount(previousText, previousCaretPosition, previousText.Length);
                return GetStartIndexOfDigits(currentText, currentText.Length, digitCounter);
            }
            else
            {
                // Caret before the separator: count only integer digits up to the separator and
                // anchor on the separator in the new text (or its end when it has none), so decimal
                // digits do not move it.
                var digitCounter = GetDigitCount(previousText, previousCaretPosition, separatorIndex);
                var currentSeparatorIndex = currentText.IndexOf(decimalSeparator);
                return GetStartIndexOfDigits(currentText, currentSeparatorIndex == -1 ? currentText.Length : currentSeparatorIndex, digitCounter);
            }
        }

        private static int GetDigitCount(string text, int startIndex, int endIndex)
        {
            var digitCounter = 0;
            for (var i = startIndex; i < endIndex; i++)
            {
                if (char.IsDigit(text, i))
                {
                    digitCounter++;
                }
            }

            return digitCounter;
        }

        private static int GetStartIndexOfDigits(string text, int endIndex, int digitCount)
        {
            var startIndex = endIndex;
            while (digitCount > 0)
            {
                // Each step moves left before testing, so the result is the index of the last
                // counted digit. A count of zero returns endIndex unchanged.
                if (char.IsDigit(text[--startIndex]))
                {
                    digitCount--;
                }
            }

            return startIndex;
        }
    }
}

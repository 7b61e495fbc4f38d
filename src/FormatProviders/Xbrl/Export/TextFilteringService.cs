/*
 * Strips five specific control characters from a string and keeps every other character in its
 * original order.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace FormatProviders.Xbrl.Export
{
    internal sealed class TextFilteringService : ITextFilteringService
    {
        /// <summary>
        /// A hash set gives a constant-time membership test for each character of the input.
        /// </summary>
        private static readonly ISet<char> CharsToIgnore = new HashSet<char>(new[]
            {
                '\x0C', // Form feed (%x0C)
                '\x0E', // Shift out (%x0E)
                '\x0B', // Vertical tab (%x0B)
                '\x1D', // Group separator (%x1D)
                '\x08'  // Backspace (%x08)
            });

        public string RemoveInvalidForXmlCharacters(string text)
        {
            // Capacity is preset to the input length, the largest possible result. Text must not
            // be null, because Length is read first.
            var sb = new StringBuilder(text.Length);

            foreach (var @char in text.Where(@char => !CharsToIgnore.Contains(@char)))
            {
                sb.Append(@char);
            }

            return sb.ToString();
        }
    }
}

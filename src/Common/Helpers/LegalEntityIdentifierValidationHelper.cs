/*
 * Checks an identifier's check digits with a mod-97 scheme. Each character becomes a digit string,
 * the whole string is reduced modulo 97, and only a remainder of exactly 1 passes.
 */
using System.Linq;
using SuccincT.Functional;

namespace Common.Helpers
{
    public static class LegalEntityIdentifierValidationHelper
    {
        public static bool ValidateChecksum(string s)
        {
            return CalculateChecksum(s) == 1;
        }

        private static long CalculateChecksum(string s)
        {
            // Digits map to 0–9 and capital letters to 10–35, so 'B' becomes "11" and the joined
            // result contains only digits.
            return string.Concat(s.Select(c => c <= '9' ? c - '0' : c - 'A' + 10))
                         .Into(Checksum_97_10);
        }

        private static long Checksum_97_10(string s)
        {
            // Folds the prefix first, then appends one digit: "123" gives 1, then (10+2)%97=12,
            // then (120+3)%97=26. There is one nested call per character, and empty input throws
            // from Last().
            return ((s.Length > 1 ? 10 * Checksum_97_10(s.Substring(0, s.Length - 1)) : 0) + (s.Last() - '0')) % 97;
        }
    }
}

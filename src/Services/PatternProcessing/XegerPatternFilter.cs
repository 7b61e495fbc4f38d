using System.Linq;
using System.Text.RegularExpressions;

using Services.Contracts.PatternProcessing;

namespace Services.PatternProcessing
{
    /// <summary>
    /// Accepts the patterns that the adapter can turn into the automaton syntax Xeger reads:
    /// Unicode categories, negated shorthand classes, class subtraction, groups with options or
    /// look-arounds and back references are not supported.
    /// </summary>
    internal sealed class XegerPatternFilter : IPatternFilter
    {
        private static readonly string[] UnsupportedConstructs = { @"\p", @"\P", @"\D", @"\S", @"\W", @"\I", @"\C", "-[", "(?" };

        public bool IsSupported(string pattern)
        {
            return !string.IsNullOrEmpty(pattern)
                   && !UnsupportedConstructs.Any(pattern.Contains)
                   && !Regex.IsMatch(pattern, @"\\[1-9]");
        }
    }
}

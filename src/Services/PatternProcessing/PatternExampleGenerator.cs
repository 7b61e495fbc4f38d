using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

using Common.Extensions;

using Fare;

using Services.Contracts.PatternProcessing;

namespace Services.PatternProcessing
{
    /// <summary>
    /// Generates strings from the pattern with Xeger and keeps the distinct ones that the pattern,
    /// read as a .NET regular expression, matches. The seed is fixed, so a pattern always gets the
    /// same examples; a pattern Xeger cannot read gets none.
    /// </summary>
    internal sealed class PatternExampleGenerator : IPatternExampleGenerator
    {
        private const int ExampleCount = 3;
        private const int AttemptCount = 10;

        public IReadOnlyCollection<string> GetExamples(string pattern)
        {
            Xeger xeger;
            Regex regex;
            try
            {
                xeger = new Xeger(pattern, new Random(0));
                regex = new Regex(pattern);
            }
            catch (ArgumentException)
            {
                return new string[0];
            }

            return Enumerable.Range(0, AttemptCount)
                .Select(_ => xeger.Generate())
                .Where(example => regex.IsMatch(example))
                .Distinct()
                .Take(ExampleCount)
                .ToReadOnly();
        }
    }
}

/*
 * Produces a read-only collection of example strings for a pattern.
 */
using System.Collections.Generic;

namespace Services.Contracts.PatternProcessing
{
    public interface IPatternExampleGenerator
    {
        IReadOnlyCollection<string> GetExamples (string pattern);
    }
}

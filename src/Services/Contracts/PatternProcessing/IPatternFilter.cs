/*
 * Tests whether a pattern string is supported.
 */
namespace Services.Contracts.PatternProcessing
{
    public interface IPatternFilter
    {
        bool IsSupported (string pattern);
    }
}

/*
 * Converts one pattern string into another string.
 */
namespace Services.Contracts.PatternProcessing
{
    public interface IPatternAdapter
    {
        string Adapt (string pattern);
    }
}

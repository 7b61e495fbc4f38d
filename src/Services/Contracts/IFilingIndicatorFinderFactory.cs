/*
 * Creates IFilingIndicatorFinder instances on demand.
 */
namespace Services.Contracts
{
    public interface IFilingIndicatorFinderFactory
    {
        IFilingIndicatorFinder CreateFinder();
    }
}

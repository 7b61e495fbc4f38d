/*
 * Registers a taxonomy by its path and reports the outcome as one of five results.
 */
namespace Services.Serialization.Contracts.TaxonomyLoading
{
    public interface ITaxonomyRegisterService
    {
        TaxonomyRegisterResult Register(string path);
    }

    public enum TaxonomyRegisterResult
    {
        Added,
        Updated,
        Rejected,
        Exist,
        Failed
    }
}

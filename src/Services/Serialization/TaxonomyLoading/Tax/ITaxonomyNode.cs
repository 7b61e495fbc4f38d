/*
 * Naming and identity properties shared by taxonomy configuration nodes.
 */
namespace Services.Serialization.TaxonomyLoading.Tax
{
    public interface ITaxonomyNode
    {
        string Name { get; }
        string ShortName { get; }
        string LanguageCode { get; }
        string UniqueId { get; }
    }
}

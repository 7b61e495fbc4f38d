/*
 * A node reference kept in the section's TaxonomyNodeReference list, with nothing beyond its base.
 */
namespace Services.Serialization.TaxonomyLoading.ExtensionTax
{
	public sealed class TaxonomyNodeReference : TaxonomyNodeReferenceBase
	{
	}
}

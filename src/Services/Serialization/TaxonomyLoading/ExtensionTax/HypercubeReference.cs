/*
 * A node reference kept in its own list as a hypercube, with nothing beyond its base.
 */
namespace Services.Serialization.TaxonomyLoading.ExtensionTax
{
	public sealed class HypercubeReference : TaxonomyNodeReferenceBase
	{
	}
}

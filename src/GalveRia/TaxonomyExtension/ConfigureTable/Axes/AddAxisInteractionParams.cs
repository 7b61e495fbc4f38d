/*
 * Carries the taxonomy and the hypercube that the add-axis interaction works on; the constructor
 * rejects null for either of them through EnsureThat.
 */
using EnsureThat;
using Common.Interaction;
using Data;
using TaxonomyData;

namespace GalveRia.TaxonomyExtension.ConfigureTable.Axes
{
	public sealed class AddAxisInteractionParams : IInteractionParams
	{
		public AddAxisInteractionParams(ApplicationTaxonomy taxonomy, HypercubeNode hypercube)
		{
			Ensure.That(taxonomy, nameof(taxonomy)).IsNotNull();

			Ensure.That(hypercube, nameof(hypercube)).IsNotNull();

			Taxonomy = taxonomy;
			Hypercube = hypercube;
		}

		public ApplicationTaxonomy Taxonomy { get; }

		public HypercubeNode Hypercube { get; }
	}
}

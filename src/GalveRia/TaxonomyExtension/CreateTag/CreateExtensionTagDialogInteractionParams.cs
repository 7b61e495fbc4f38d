/*
 * Hands the taxonomy and the chosen node to the tag-creation dialog, which reads both once in
 * OnInteractionRequested.
 */
namespace GalveRia.TaxonomyExtension.CreateTag
{
    using Data;
    using Common.Interaction;
    using TaxonomyData;
    using EnsureThat;
    using static EnsureThat.Ensure;

    internal sealed class CreateExtensionTagDialogInteractionParams : IInteractionParams
    {
        public CreateExtensionTagDialogInteractionParams(ApplicationTaxonomy taxonomy, TaxonomyNode taxonomyNode)
        {
            // Both arguments are required; null throws here rather than later in the dialog.
            That(taxonomy, nameof(taxonomy)).IsNotNull();
            That(taxonomyNode, nameof(taxonomyNode)).IsNotNull();

            Taxonomy = taxonomy;
            TaxonomyNode = taxonomyNode;
        }

        public ApplicationTaxonomy Taxonomy { get; }

        /// <summary>
        /// If abstract, the dialog uses its first monetary descendant for properties; tags from its
        /// section are excluded.
        /// </summary>
        public TaxonomyNode TaxonomyNode { get; }
    }
}

namespace Tagging.TaxonomyExtension
{
    #region Using Directives

    using System.Collections.Generic;
    using System.Linq;

    using Data;

    using Common;
    using Common.Extensions;

    using TaxonomyData;

    using EnsureThat;

    using Tagging.Contracts.TaxonomyExtension;
    using Calculations.Contracts.Services;

    #endregion

    /// <summary>
    /// <see cref="IExtensionTagNameUpdateService"/> that updates affected tags in a document after the extension prefix was modified.
    /// </summary>
    internal sealed class ExtensionTagNameUpdateService : IExtensionTagNameUpdateService
    {
        #region Fields and Properties

        private readonly IExtensionCalculationNodeEditingService _extensionCalculationNodeEditingService;
        private readonly IContext _context;

        #endregion

        #region Constructor

        /// <summary>
        /// Creates a new <see cref="ExtensionTagNameUpdateService"/> instance.
        /// </summary>
        public ExtensionTagNameUpdateService(IExtensionCalculationNodeEditingService extensionCalculationNodeEditingService, IContext context)
        {
            EnsureArg.IsNotNull(extensionCalculationNodeEditingService);
            EnsureArg.IsNotNull(context);

            _extensionCalculationNodeEditingService = extensionCalculationNodeEditingService;
            _context = context;
        }

        #endregion

        #region Implementation of IExtensionTagNameUpdateService

        /// <summary>
        /// Section names, hypercubes and manually created nodes are renamed before tags, so the tag
        /// names match the taxonomy once the tags are saved.
        /// </summary>
        public void UpdateTagsPrefixes(IRatDocument document, ApplicationTaxonomy taxonomy, string oldPrefix, string newPrefix)
        {
            UpdateSectionNodeNames(taxonomy, oldPrefix, newPrefix);
            UpdateHypercubeNodes(taxonomy, oldPrefix, newPrefix);
            UpdateTaxonomyNodes(taxonomy, oldPrefix, newPrefix);

            UpdateTagNames(document, oldPrefix, newPrefix);
        }

        private static void UpdateSectionNodeNames(ApplicationTaxonomy taxonomy, string oldPrefix, string newPrefix)
        {
            foreach (var taxonomyNode in taxonomy.ExtensionSectionNodes)
            {
                taxonomyNode.Name = taxonomyNode.Name.ReplaceFirstOccurrence(oldPrefix, newPrefix);
            }
        }

        private static void UpdateHypercubeNodes(ApplicationTaxonomy taxonomy, string oldPrefix, string newPrefix)
        {
            var hypercubeCache = taxonomy.ExtensionTaxonomy.Definition.Hypercubes;

            // Snapshot first; each hypercube is re-keyed because its reference is built from its
            // id and name, which change here.
            foreach (var (reference, node) in hypercubeCache.ToList())
            {
                // Removed under the old key before the node's fields change, while the old
                // reference still identifies it.
                hypercubeCache.Remove(reference);
                
                node.Id = node.Id.ReplaceFirstOccurrence(oldPrefix, newPrefix);
                node.Name = node.Name.ReplaceFirstOccurrence(oldPrefix, newPrefix);

                // The role id stays the same; only the prefix within the node changes.
                var newHypercubeReference = new HypercubeReference(node, reference.HypercubeRoleId);
                node.ReferenceKey = newHypercubeReference.ToString();

                hypercubeCache.Add(newHypercubeReference, node);
            }
        }

        private void UpdateTaxonomyNodes(ApplicationTaxonomy taxonomy, string oldPrefix, string newPrefix)
        {
            foreach (var taxonomyNode in GetExtensionTaxonomyNodes(taxonomy))
            {
                var updatedTaxonomyNode = CreateUpdatedTaxonomyNode(taxonomyNode, oldPrefix, newPrefix);

                // The node is replaced through the context's Invoke rather than directly on this
                // thread.
                _context.Invoke(() => taxonomyNode.Replace(updatedTaxonomyNode));

                // Caches and calculation nodes are handed both the old and the new node, so they
                // can swap one for the other.
                taxonomy.UpdateCachesUsingTaxonomyNode(taxonomyNode, updatedTaxonomyNode);

                _extensionCalculationNodeEditingService.EditCalculationNodes(taxonomyNode, updatedTaxonomyNode);
            }
        }

        private static IReadOnlyCollection<TaxonomyNode> GetExtensionTaxonomyNodes(ApplicationTaxonomy taxonomy)
        {
            // We don't care about the hypercube nodes here, as we update those seperatly since they are in a different cache.
            // So we only get the manually created nodes here. We can simply get them from the presentation hierarchy, as every manually created node is in there.
            return taxonomy.ExtensionTaxonomy.Presentation.GetAllChildNodesIncludingRoot().Where(tn => tn.IsManuallyCreated).ToReadOnly();
        }

        private static TaxonomyNode CreateUpdatedTaxonomyNode(TaxonomyNode taxonomyNode, string oldPrefix, string newPrefix)
        {
            // We can pass false here, since the manually created nodes are atomic (have no children).
            var updatedTaxonomyNode = taxonomyNode.Clone(false, false);

            // We need to set the unique id explicit, since the clone method above does not clone the unique id.
            updatedTaxonomyNode.UniqueId = taxonomyNode.UniqueId;

            updatedTaxonomyNode.Id = taxonomyNode.Id.ReplaceFirstOccurrence(oldPrefix, newPrefix);
            updatedTaxonomyNode.Name = taxonomyNode.Name.ReplaceFirstOccurrence(oldPrefix, newPrefix);

            return updatedTaxonomyNode;
        }

        private static void UpdateTagNames(IRatDocument document, string oldPrefix, string newPrefix)
        {
            // Only tags from manually created nodes carry the extension prefix in their element
            // name.
            var updatedTags = document.XbrlTags.Items.Where(t => t.IsFromManuallyCreatedNode);
            foreach (var tag in updatedTags)
            {
                var originalElementName = tag.ElementName;

                tag.ElementName = tag.ElementName.ReplaceFirstOccurrence(oldPrefix, newPrefix);
                tag.XbrlId = tag.XbrlId.ReplaceFirstOccurrence(oldPrefix, newPrefix);

                // This only updates the XbrlFact object which for itself should not be really noticeable.
                // The big reason this is needed is that we need to poke the XbrlFact object when dispatching the SaveRequestEvent.
                if (originalElementName != tag.ElementName)
                {
                    // Tags whose name did not change are not marked as updated; SaveChanges runs
                    // either way.
                    document.XbrlTags.Update(tag);
                }
            }

            document.XbrlTags.SaveChanges();
        }

        #endregion
    }
}

/*
 * Renames extension dimension and domain-member nodes when the extension prefix changes, then
 * updates the explicit axis/member references in the document's tags to match. Each rename helper
 * returns a map from old name to new name. The tag step uses only these maps to patch
 * ScenarioContent and SegmentContent, so both maps must be complete before tags are touched. In
 * names, ids and default member ids, only the first occurrence of the old prefix is replaced.
 */
namespace Tagging.TaxonomyExtension
{
    #region Using Directives

    using System.Collections.Generic;
    using System.Linq;

    using Data;
    using Common.Comparers;
    using Common.Extensions;

    using TaxonomyData;

    using Tagging.Contracts.TaxonomyExtension;

    #endregion

    internal sealed class ExtensionDefinitionNodeNameUpdateService : IExtensionDefinitionNodeNameUpdateService
    {
        #region Implementation of IExtensionDefinitionNodeNameUpdateService

        public void UpdateDefinitionNodePrefixes(IRatDocument document, ApplicationTaxonomy taxonomy, string oldPrefix, string newPrefix)
        {
            // Dimensions and domain members are renamed independently; neither map depends on the
            // other.
            var newDimensionNodeNamesByOld = UpdateDimensionNodePrefixes(taxonomy, oldPrefix, newPrefix);
            var newDomainMemberNodeNamesByOld = UpdateDomainMemberNodePrefixes(taxonomy, oldPrefix, newPrefix);
            UpdateAssociatedTagContextsIfNeeded(document, newDimensionNodeNamesByOld, newDomainMemberNodeNamesByOld);
        }

        #endregion

        #region Helpers

        private static IDictionary<string, string> UpdateDimensionNodePrefixes(ApplicationTaxonomy taxonomy, string oldPrefix, string newPrefix)
        {
            var newDimensionNodeNamesByOld = new Dictionary<string, string>();

            // Distinct by reference keeps a node object that is returned more than once from being
            // renamed twice. For example, with oldPrefix "ab" and newPrefix "abc", a second pass
            // would turn "abc_X" into "abcc_X". Separate objects that share a name are still each
            // processed.
            foreach (var dimension in taxonomy.GetAllExtensionDimensionNodes().Distinct(ReferenceEqualityComparer<IDimensionNode>.Instance))
            {
                var newDimensionName = dimension.Name.ReplaceFirstOccurrence(oldPrefix, newPrefix);
                // Nodes with equal names map to the same new name, so keeping only the first entry
                // loses nothing.
                if (!newDimensionNodeNamesByOld.ContainsKey(dimension.Name))
                {
                    newDimensionNodeNamesByOld.Add(dimension.Name, newDimensionName);
                }

                // The node is removed while it still carries its old name and id, and it is added
                // back only after both are changed.
                taxonomy.RemoveExtensionDimension(dimension);

                dimension.Name = newDimensionName;
                dimension.Id = dimension.Id.ReplaceFirstOccurrence(oldPrefix, newPrefix);

                taxonomy.AddExtensionDimension(dimension);

                if (dimension is DimensionNode dimensionNode)
                {
                    // Uses the same first-occurrence replacement that
                    // UpdateDomainMemberNodePrefixes applies to domain ids, so the default member
                    // id follows the renamed member.
                    dimensionNode.DimensionDefaultMemberId = dimensionNode.DimensionDefaultMemberId.ReplaceFirstOccurrence(oldPrefix, newPrefix);
                }
            }

            return newDimensionNodeNamesByOld;
        }

        private static IDictionary<string, string> UpdateDomainMemberNodePrefixes(ApplicationTaxonomy taxonomy, string oldPrefix, string newPrefix)
        {
            var newDomainMemberNodeNamesByOld = new Dictionary<string, string>();

            // Same pattern as the dimension loop: deduplicate by reference, map the name, remove,
            // rename, re-add.
            foreach (var domain in taxonomy.GetAllExtensionDomainMemberNodes().Distinct(ReferenceEqualityComparer<IDomainMemberNode>.Instance))
            {
                var newDomainMemberName = domain.Name.ReplaceFirstOccurrence(oldPrefix, newPrefix);
                if (!newDomainMemberNodeNamesByOld.ContainsKey(domain.Name))
                {
                    newDomainMemberNodeNamesByOld.Add(domain.Name, newDomainMemberName);
                }

                taxonomy.RemoveExtensionDomain(domain);

                domain.Name = newDomainMemberName;
                domain.Id = domain.Id.ReplaceFirstOccurrence(oldPrefix, newPrefix);

                taxonomy.AddExtensionDomain(domain);
            }

            return newDomainMemberNodeNamesByOld;
        }

        private static void UpdateAssociatedTagContextsIfNeeded(IRatDocument document, IDictionary<string, string> newDimensionNodeNamesByOld, IDictionary<string, string> newDomainMemberNodeNamesByOld)
        {
            // Tags are modified in place; this method saves nothing.
            var xbrlTags = document.XbrlTags.Items;
            foreach (var xbrlTag in xbrlTags)
            {
                foreach (var domainMemberReference in xbrlTag.ScenarioContent.Concat(xbrlTag.SegmentContent))
                {
                    // Only explicit references carry dimension and member names to rewrite; other
                    // reference kinds are skipped.
                    if (!(domainMemberReference is ExplicitDomainMemberReference axisMemberPair))
                    {
                        continue;
                    }

                    // Dimension and member are looked up separately. A name missing from a map,
                    // such as a non-extension dimension, is left unchanged.
                    if (newDimensionNodeNamesByOld.TryGetValue(axisMemberPair.Dimension, out var newDimensionName))
                    {
                        axisMemberPair.Dimension = newDimensionName;
                    }

                    if (newDomainMemberNodeNamesByOld.TryGetValue(axisMemberPair.Member, out var newDomainName))
                    {
                        axisMemberPair.Member = newDomainName;
                    }
                }
            }
        }

        #endregion
    }
}

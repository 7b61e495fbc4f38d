/*
 * Works with taxonomy hypercubes for a node. It finds the hypercubes that apply, either from typed
 * domain items and a role or with section dimensionality taken into account. It marks chosen
 * segment and scenario domain members in them, and reads selected dimension references back from
 * table axis constraints.
 */
using System.Collections.Generic;
using Data;
using Data.Interfaces;
using TaxonomyData;

namespace Services.Contracts
{
    public interface ITaxonomyHypercubesService
    {
        /// <summary>
        /// Inputs are the node id, its typed domain items and a hypercube role; the next method
        /// takes a section id instead.
        /// </summary>
        IEnumerable<HypercubeNode> GetHypercubesForNode (
            ApplicationTaxonomy taxonomy,
            string nodeId,
            IEnumerable<ITypedDomainItem> typedDomainItems,
            string hypercubeRole);

        IEnumerable<HypercubeNode> GetHypercubesForNodeConsideringSectionDimensionality(
            ApplicationTaxonomy taxonomy,
            string sectionId,
            string nodeId);

        /// <summary>
        /// Void, so its effect shows only as a side effect; segment and scenario members to select
        /// are passed as separate sequences.
        /// </summary>
        void SelectDomainMembersInHypercubes (
            IEnumerable<HypercubeNode> hypercubes,
            ApplicationTaxonomy taxonomy,
            IEnumerable<BaseDomainMemberReference> segmentDomainMembersForSelection,
            IEnumerable<BaseDomainMemberReference> scenarioDomainMembersForSelection);

        /// <summary>
        /// shouldAddDefaultMembers decides whether default dimension members are added to the
        /// returned references.
        /// </summary>
        IReadOnlyCollection<BaseDomainMemberReference> GetSelectedDimensionReferences(
            IEnumerable<TableAxisConstraintBase> constraints,
            string hypercubeRole,
            ApplicationTaxonomy taxonomy,
            bool shouldAddDefaultMembers);
    }
}

/*
 * Collects a taxonomy's dimensional model: hypercubes keyed by reference, primary items, dimension
 * defaults per hypercube role, and dimensions outside any hypercube. The query methods flatten the
 * hypercubes' dimensions and their domain members, deduplicating either by object identity or by
 * Name. Hypercubes can also be filtered by role id.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Comparers;
using MoreLinq;
using TaxonomyData.Extensions;

namespace TaxonomyData
{
    public sealed class DimensionalDefinition
    {
        public List<NamespaceReference> NamespaceReferences { get; set; } = new List<NamespaceReference>();
        public Dictionary<HypercubeReference, HypercubeNode> Hypercubes { get; set; } = new Dictionary<HypercubeReference, HypercubeNode>();
        public Dictionary<string, PrimaryItemNode> PrimaryItems { get; set; } = new Dictionary<string, PrimaryItemNode>();
        public Dictionary<string, Dictionary<string, string>> DimensionDefaultsByHypercubeRole { get; set; } = new Dictionary<string, Dictionary<string, string>>();
        public List<DimensionNode> DimensionsWithoutHypercube { get; set; } = new List<DimensionNode>();

        private ContextElementType _commonContext = ContextElementType.NotSet;

        /// <summary>
        /// Artificial hypercubes are ignored. If every other hypercube uses scenario the result is
        /// Scenario; if every one uses segment it is Segment. A mix stays NotSet and is recomputed
        /// on the next read. With no non-artificial hypercubes both tests pass and Segment wins,
        /// because it is checked second. Once a value is cached, later changes to Hypercubes do not
        /// update it.
        /// </summary>
        public ContextElementType CommonContext
        {
            get
            {
                if (_commonContext == ContextElementType.NotSet)
                {
                    if (Hypercubes.Values.All(hc => hc.ContextElement == ContextElementType.Scenario || hc.IsArtificialHypercube))
                        _commonContext = ContextElementType.Scenario;

                    if (Hypercubes.Values.All(hc => hc.ContextElement == ContextElementType.Segment || hc.IsArtificialHypercube))
                        _commonContext = ContextElementType.Segment;
                }
                return _commonContext;
            }
        }

        /// <summary>
        /// DistinctBy keeps the first dimension seen for each Name, in the enumeration order of the
        /// hypercubes.
        /// </summary>
        public IEnumerable<IDimensionNode> GetDimensionNodesUniqueByName()
        {
            return GetUniqueDimensionNodes().DistinctBy(d => d.Name);
        }

        public IEnumerable<IDimensionNode> GetUniqueDimensionNodes()
        {
            // A dimension object shared by several hypercubes appears once. Distinct objects with
            // equal content are all kept, because the comparer checks identity only.
            return Hypercubes.SelectMany(x => x.Value.Dimensions).Distinct(ReferenceEqualityComparer<IDimensionNode>.Instance);
        }

        public IEnumerable<IDomainMemberNode> GetDomainMemberNodesUniqueByName()
        {
            // Members come only from the name-unique dimensions, so members of a dropped dimension
            // with the same name are never considered.
            return GetDimensionNodesUniqueByName().SelectMany(dim => dim.GetAllDimensionDomains()).DistinctBy(dom => dom.Name);
        }

        public IEnumerable<IDomainMemberNode> GetUniqueDomainMemberNodes()
        {
            return GetUniqueDimensionNodes().SelectMany(dim => dim.GetAllDimensionDomains()).Distinct(ReferenceEqualityComparer<IDomainMemberNode>.Instance);
        }

        /// <summary>
        /// Matches on the role id stored in each hypercube's key and yields an empty sequence when
        /// none match.
        /// </summary>
        public IEnumerable<HypercubeNode> GetHypercubeNodesBySectionId(string sectionId)
        {
            return Hypercubes
                .Where(hc => hc.Key.HypercubeRoleId == sectionId)
                .Select(hc => hc.Value);
        }
    }
}

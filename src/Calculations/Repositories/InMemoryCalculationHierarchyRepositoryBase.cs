/*
 * Holds one calculation hierarchy in memory, with three lookup maps built from it: sections by id,
 * every calculation node by its Guid, and each section's nodes grouped by Value. Initialize swaps
 * in a new hierarchy and rebuilds all three maps, so lookups reflect only that hierarchy unless a
 * subclass edits the protected maps. The Find methods throw InvalidOperationException when a key
 * is missing, while the Try forms return an empty Option. Clear resets the hierarchy to Empty and
 * empties each map.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Calculations.Contracts;
using Calculations.Contracts.Models;
using Common.Extensions;
using SuccincT.Options;

namespace Calculations.Repositories
{
    internal abstract class InMemoryCalculationHierarchyRepositoryBase : ICalculationHierarchyRepositoryBase
    {
        /// <summary>
        /// Protected so a derived repository can keep these maps in step when it edits the
        /// hierarchy.
        /// </summary>
        protected IDictionary<string, CalculationSection> CalculationSectionsById =
            new Dictionary<string, CalculationSection>();
        protected IDictionary<Guid, CalculationNode>
            CalculationNodesById = new Dictionary<Guid, CalculationNode>();

        /// <summary>
        /// The outer key is the section id and the inner key is the node Value; several nodes in
        /// one section can share a Value, which is why each entry is a list.
        /// </summary>
        protected IDictionary<string, IDictionary<string, List<CalculationNode>>> CalculationNodesByValueBySectionId =
            new Dictionary<string, IDictionary<string, List<CalculationNode>>>();

        /// <summary>
        /// Starts as CalculationHierarchy.Empty, and Clear sets it back to that value.
        /// </summary>
        public CalculationHierarchy CalculationHierarchy { get; private set; } = CalculationHierarchy.Empty;

        #region ICalculationHierarchyRepositoryBase Members

        public void Initialize(CalculationHierarchy calculationHierarchy)
        {
            CalculationHierarchy = calculationHierarchy;
            // Throws ArgumentException on duplicate section ids; node ids must likewise be unique
            // across all sections for the next map to build.
            CalculationSectionsById =
                CalculationHierarchy.CalculationSections.ToDictionary(s => s.Id);
            CalculationNodesById =
                CreateCalculationNodesById(CalculationHierarchy);
            CalculationNodesByValueBySectionId =
                CreateCalculationsByValueBySectionId(CalculationHierarchy);
        }

        public CalculationSection FindCalculationSection(string sectionId)
        {
            return TryFindCalculationSection(sectionId)
                .OrValue(() =>
                {
                    throw new InvalidOperationException($"Section '{sectionId}' was not found");
                });
        }

        public Option<CalculationSection> TryFindCalculationSection(string sectionId)
        {
            return CalculationSectionsById.TryGetValue(sectionId);
        }

        public CalculationNode FindCalculationNodeById(Guid calculationNodeId)
        {
            return TryFindCalculationNodeById(calculationNodeId)
                .OrValue(() =>
                {
                    throw new InvalidOperationException(
                        $"Calculation node '{calculationNodeId}' was not found");
                });
        }

        public Option<CalculationNode> TryFindCalculationNodeById(Guid calculationNodeId)
        {
            return CalculationNodesById.TryGetValue(calculationNodeId);
        }

        public bool DoesContainCalculationNodes(string sectionId, string value)
        {
            return TryGetCalculationNodes(sectionId, value, out _);
        }

        public bool TryGetCalculationNodes(string sectionId, string value,
            out IReadOnlyList<CalculationNode> calculationNodes)
        {
            // Hands out a copy of the cached list, so callers cannot alter the group. A missing
            // section or value yields an empty collection, and the method returns true only when
            // at least one node matched.
            calculationNodes = CalculationNodesByValueBySectionId.TryGetValue(sectionId, out var calculationByValue)
                               && calculationByValue.TryGetValue(value, out var cn)
                                   ? (IReadOnlyList<CalculationNode>)cn.ToList()
                                   : Common.Collections.CollectionEx.Empty<CalculationNode>();
            return calculationNodes.Any();
        }

        public void Clear()
        {
            CalculationHierarchy = CalculationHierarchy.Empty;
            CalculationSectionsById.Clear();
            CalculationNodesById.Clear();
            CalculationNodesByValueBySectionId.Clear();
        }

        #endregion

        private static IDictionary<Guid, CalculationNode> CreateCalculationNodesById(
            CalculationHierarchy calculationHierarchy)
        {
            // Flattens the nodes of every section into one map keyed by node id.
            return calculationHierarchy.CalculationSections
                .SelectMany(s => s.GetAllCalculationNodes())
                .ToDictionary(c => c.Id);
        }

        private static IDictionary<string, IDictionary<string, List<CalculationNode>>>
            CreateCalculationsByValueBySectionId(CalculationHierarchy calculationHierarchy)
        {
            return calculationHierarchy.CalculationSections
                .ToDictionary(s => s.Id, CreateCalculationsByValue);
        }

        private static IDictionary<string, List<CalculationNode>>
            CreateCalculationsByValue(CalculationSection section)
        {
            // Groups a section's nodes by Value in their original order; for example, nodes n1, n2
            // and n3 with values A, B and A give {A: [n1, n3], B: [n2]}.
            return section.GetAllCalculationNodes()
                .GroupBy(cn => cn.Value)
                .ToDictionary(g => g.Key, g => g.ToList());
        }
    }
}

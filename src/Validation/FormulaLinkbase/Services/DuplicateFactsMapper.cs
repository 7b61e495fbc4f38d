/*
 * Maps each non-preferred fact id in a duplicate group to the fact chosen to represent that group;
 * Empty holds no entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Extensions;
using Data;

namespace Validation.FormulaLinkbase.Services
{
    internal sealed class DuplicateFactsMapper
    {
        public static DuplicateFactsMapper Empty = new DuplicateFactsMapper();

        private readonly IDictionary<string, IXbrlFact> _factById =
            new Dictionary<string, IXbrlFact>(StringComparer.Ordinal);

        private DuplicateFactsMapper()
        {
        }

        public DuplicateFactsMapper(
            IEnumerable<IEnumerable<IXbrlFact>> duplicatedFactGroups,
            Func<IReadOnlyCollection<IXbrlFact>, IXbrlFact> getSingleFact)
        {
            foreach (var group in duplicatedFactGroups)
            {
                // The group is listed once so getSingleFact and the loop see the same facts; for
                // group A, B, C with B preferred, A and C map to B and B itself is absent.
                var groupOfFacts = group.ToList();
                var preferredFactInGroup = getSingleFact(groupOfFacts);
                foreach (var fact in groupOfFacts)
                {
                    if (!string.Equals(fact.Id, preferredFactInGroup.Id, StringComparison.Ordinal))
                    {
                        // Add throws if the same id appears as non-preferred in two groups.
                        _factById.Add(fact.Id, preferredFactInGroup);
                    }
                }
            }
        }

        public bool Contains(string id)
        {
            return _factById.ContainsKey(id);
        }

        public IXbrlFact TryGetSingleFactRepresentingGroup(string id)
        {
            return _factById.TryGetValue(id);
        }
    }
}

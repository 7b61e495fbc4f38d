/*
 * Builds string keys from a taxonomy node and its explicit dimension members, collects them from
 * any thread into a concurrent bag, then freezes them into a hash set for lookups.
 * AddDimensionalKey may run in parallel. BuildIndex copies whatever has been added so far, and
 * ContainsDimensionalKey queries only that copy. So BuildIndex must run before any lookup, and
 * keys added after it are not seen.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Data;
using TaxonomyData;

namespace Tagging.TableDefinitionTagging
{
    internal sealed class DimensionalKeyIndex
    {
        private readonly IProducerConsumerCollection<string> _dimensionalKeys = new ConcurrentBag<string>();
        private HashSet<string> _index;

        public void AddDimensionalKey(IEnumerable<BaseDomainMemberReference> selectedDimensionMembers, TaxonomyNode taxonomyNode)
        {
            _dimensionalKeys.TryAdd(GetDimensionalKey(selectedDimensionMembers, taxonomyNode));
        }

        public void BuildIndex()
        {
            _index = new HashSet<string>(_dimensionalKeys);
        }

        public bool ContainsDimensionalKey(IEnumerable<BaseDomainMemberReference> selectedDimensionMembers, TaxonomyNode taxonomyNode)
        {
            return _index.Contains(GetDimensionalKey(selectedDimensionMembers, taxonomyNode));
        }

        private string GetDimensionalKey(IEnumerable<BaseDomainMemberReference> selectedDimensionMembers, TaxonomyNode taxonomyNode)
        {
            // Only explicit members count, and they are sorted by dimension so the key does not
            // depend on input order. For example, node N with members B→b and A→a gives "N:a:b",
            // and with no explicit members gives "N:".
            var baseDimensionalMembers = selectedDimensionMembers.OfType<ExplicitDomainMemberReference>()
                                                                 .OrderBy(member => member.Dimension)
                                                                 .Select(member => member.Member)
                                                                 .ToList();

            return $"{taxonomyNode.Name}:{GetMembersAsString(baseDimensionalMembers)}";
        }

        private string GetMembersAsString(List<string> baseDimensionalMembers)
        {
            return string.Join(":", baseDimensionalMembers);
        }
    }
}

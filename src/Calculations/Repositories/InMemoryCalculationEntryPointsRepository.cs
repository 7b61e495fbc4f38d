/*
 * Keeps, for each entry point id, the set of calculation section roles it includes, so callers can
 * ask whether an entry point contains a given role. Initialize replaces the whole map, Clear
 * empties it, and IsEmpty reports whether no entry point is stored.
 */
using System.Collections.Generic;
using System.Linq;
using Calculations.Contracts;
using Calculations.Models.Hierarchy;

namespace Calculations.Repositories
{
    internal sealed class InMemoryCalculationEntryPointsRepository : ICalculationEntryPointsRepository
    {
        private IDictionary<string, HashSet<string>> _calculationSectionRolesByEntryPointId =
            new Dictionary<string, HashSet<string>>();

        #region ICalculationEntryPointsRepository Members

        public bool IsEmpty => !_calculationSectionRolesByEntryPointId.Any();

        public void Initialize(IEnumerable<EntryPoint> entryPoints)
        {
            // ToDictionary throws ArgumentException if two entry points share an id, and duplicate
            // roles collapse into the set.
            _calculationSectionRolesByEntryPointId =
                entryPoints
                    .ToDictionary(ep => ep.Id,
                        ep => ep.CalculationSectionsRoles.ToHashSet());
        }

        public bool ContainsSection(string entryPointId, string sectionRole)
        {
            // An unknown entry point id gives false rather than throwing.
            return _calculationSectionRolesByEntryPointId.TryGetValue(entryPointId,
                       out var calculationSectionRoles)
                   && calculationSectionRoles.Contains(sectionRole);
        }

        public void Clear()
        {
            _calculationSectionRolesByEntryPointId.Clear();
        }

        #endregion
    }
}

/*
 * Indexes calculations in two maps that Initialize fills: one by each id split out of a
 * calculation's Id, and one by each unique table code the calculation uses, so a single
 * calculation can sit under several keys. Lookups by table code can drop calculations flagged by
 * an excluded-rule resolver, and lookups by ids merge the results and remove duplicates. Clear
 * empties both maps.
 */
using System.Collections.Generic;
using System.Linq;
using Calculations.Contracts;
using Calculations.Contracts.Models;
using Calculations.Models;
using Calculations.Models.Extensions;
using Common.Collections;
using Common.Extensions;
using Common.Helpers;
using Validation.Contracts;

namespace Calculations.Repositories
{
    internal sealed class InMemoryCalculationsRepository : ICalculationsRepository
    {
        private readonly IDictionary<string, List<Calculation>> _calculationsByTableCode =
            new Dictionary<string, List<Calculation>>();

        private readonly IDictionary<string, List<Calculation>> _calculationsById =
            new Dictionary<string, List<Calculation>>();

        #region ICalculationRepositoryBase Members

        public void Initialize(IEnumerable<Calculation> calculations)
        {
            foreach (var calculation in calculations)
            {
                // A combined Id yields one entry per part, and each entry points at the same
                // calculation.
                foreach (var id in ValueListHelper.Split(calculation.Id))
                {
                    _calculationsById.AddToCache(id, calculation);
                }

                foreach (var tableCode in calculation.GetUniqueTableCodes())
                {
                    _calculationsByTableCode.AddToCache(tableCode, calculation);
                }
            }
        }

        #endregion

        #region ICalculationsRepository Members

        public IReadOnlyCollection<string> CalculationIds => _calculationsById.Keys
            .ToReadOnly();

        public IReadOnlyCollection<Calculation> FindCalculations(string tableCode)
        {
            // A table code with no calculations yields an empty collection instead of null.
            var result = _calculationsByTableCode.TryGetValue(tableCode)
                ?.AsReadOnly();

            return result ?? CollectionEx.Empty<Calculation>();
        }

        public IEnumerable<Calculation>
            FindCalculations(string tableCode, IExcludedRuleResolver excludedRuleResolver)
        {
            return FindCalculations(tableCode)
                .Where(c => !ValueListHelper.Split(c.Id).Any(excludedRuleResolver.IsExcludedRule));
        }

        public IEnumerable<Calculation> FindCalculations(IEnumerable<string> calculationIds)
        {
            return calculationIds
                .SelectMany(ci => _calculationsById[ci])
                .Distinct();
        }

        public void Clear()
        {
            _calculationsByTableCode.Clear();
            _calculationsById.Clear();
        }

        #endregion
    }
}

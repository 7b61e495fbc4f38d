/*
 * Contract for a store of calculations. Initialize fills it and Clear empties it. Calculations can
 * be looked up by table code, by table code with an excluded-rule resolver, or by calculation IDs.
 */
namespace Calculations.Repositories {
    using System.Collections.Generic;
    using Calculations.Models;
    using Validation.Contracts;

    internal interface ICalculationsRepository {
        void Initialize(IEnumerable<Calculation> calculations);

        IReadOnlyCollection<string> CalculationIds { get; }
        /// <summary>
        /// This lookup returns a collection, while the other two return sequences.
        /// </summary>
        IReadOnlyCollection<Calculation> FindCalculations(string tableCode);
        IEnumerable<Calculation> FindCalculations(string tableCode, IExcludedRuleResolver excludedRuleResolver);
        IEnumerable<Calculation> FindCalculations(IEnumerable<string> calculationIds);

        void Clear();
    }
}

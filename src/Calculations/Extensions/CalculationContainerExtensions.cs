/*
 * Collects the calculations that belong to the entry points of a calculation container whose IDs
 * are given.
 */
namespace Calculations.Extensions {
    using System.Collections.Generic;
    using System.Linq;
    using Calculations.Models;
    using SuccincT.Options;

    internal static class CalculationContainerExtensions {
        public static IEnumerable<Calculation> GetCalculations(
            this CalculationContainer calculationContainer,
            params string[] entryPointIds) {
            // Includes only calculations from EntryPoint(s) with specified ID(s).
            IEnumerable<Option<EntryPoint>> possibleEntryPoints = from epi in entryPointIds
                let entryPoint = calculationContainer.EntryPoints.TrySingle(ep => ep.Id == epi) select entryPoint;

            // Choose keeps only the IDs for which TrySingle produced an entry point, so unknown
            // IDs add nothing. An ID passed twice yields that entry point's calculations twice,
            // and no IDs yield an empty sequence.
            return possibleEntryPoints.Choose().SelectMany(ep => ep.Calculations);
        }
    }
}

/*
 * Contract for a store of calculation entry points. Initialize fills it, ContainsSection queries
 * it and Clear empties it.
 */
namespace Calculations.Repositories {
    using System.Collections.Generic;

    public interface ICalculationEntryPointsRepository {
        bool IsEmpty { get; }

        void Initialize(IEnumerable<Calculations.Models.Hierarchy.EntryPoint> entryPoints);

        bool ContainsSection(string entryPointId, string sectionRole);

        void Clear();
    }
}

/*
 * Exposes the base in-memory hierarchy lookups under the core hierarchy interface and adds nothing
 * of its own.
 */
using Calculations.Contracts;

namespace Calculations.Repositories
{
    internal sealed class
        InMemoryCalculationHierarchyRepository : InMemoryCalculationHierarchyRepositoryBase,
            ICoreCalculationsHierarchyRepository
    {
    }
}

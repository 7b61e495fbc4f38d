namespace Calculations.Contracts
{
    /// <summary>
    /// Represents the repository of the core (taxonomy) calculation hierarchy.
    /// </summary>
    /// <seealso cref="Calculations.Contracts.ICalculationHierarchyRepositoryBase" />
    public interface ICoreCalculationsHierarchyRepository : ICalculationHierarchyRepositoryBase
    {
    }
}

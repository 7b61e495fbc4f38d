using Data;
using Data.Interfaces;

namespace Calculations.Contracts
{
    /// <summary>
    /// Represents a service which removes calculations from document tables.
    /// </summary>
    public interface ITableCalculationRemovalService
    {
        /// <summary>
        /// Removes calculations from all document tables.
        /// </summary>
        /// <param name="document">The document.</param>
        void RemoveCalculationsFromAllTables(IRatDocument document);

        /// <summary>
        /// Removes calculations from document tables which are dependent on a particular table.
        /// </summary>
        /// <param name="document">The document.</param>
        /// <param name="tableReference">The table reference.</param>
        void RemoveCalculationsDependentOnTable(IRatDocument document, ITableReference tableReference);
    }
}

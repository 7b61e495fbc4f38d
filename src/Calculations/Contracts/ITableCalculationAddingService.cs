using Calculations.Models;
using Data;
using Data.Interfaces;

namespace Calculations.Contracts
{
    /// <summary>
    /// Represents a service which adds calculations to a document tables.
    /// </summary>
    public interface ITableCalculationAddingService
    {
        /// <summary>
        /// Adds calculations to a all document tables.
        /// </summary>
        /// <param name="document">The document.</param>
        void AddCalculationsToAllTables(IRatDocument document);

        /// <summary>
        /// Adds calculations to a document table.
        /// </summary>
        /// <param name="document">The document.</param>
        /// <param name="tableReference">The table reference.</param>
        /// <param name="isPartOfBatchUpdatesOfTagAnchors">If set to <c>true</c> then it is a part of batch updates of
        /// tag anchors.</param>
        void AddCalculationsToTable(IRatDocument document, ITableReference tableReference,
            bool isPartOfBatchUpdatesOfTagAnchors = false);

        /// <summary>
        /// Adds a calculation to a document table.
        /// </summary>
        /// <param name="document">The document.</param>
        /// <param name="tableReference">The table reference.</param>
        /// <param name="calculation">The calculation.</param>
        /// <param name="isPartOfBatchUpdatesOfTagAnchors">If set to <c>true</c> then it is a part of batch updates of
        /// tag anchors.</param>
        void AddCalculation(IRatDocument document, ITableReference tableReference,
            Calculation calculation, bool isPartOfBatchUpdatesOfTagAnchors = false);
    }
}

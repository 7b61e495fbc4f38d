using Data;

namespace Calculations.Contracts
{
    /// <summary>
    /// Represents calculation service which updates the tables of a document.
    /// </summary>
    public interface IDocumentTablesCalculationUpdateService
    {
        /// <summary>
        /// Processes tables of a document by adding/removing their calculation nodes.
        /// </summary>
        /// <param name="document">The document.</param>
        void ProcessTables(IRatDocument document);

        /// <summary>
        /// Processes tables of a document by removing/adding their calculation nodes.
        /// </summary>
        /// <param name="oldTableRulesExclusionList">The old table rules exclusion list.</param>
        /// <param name="document">The document.</param>
        void ProcessTables(string oldTableRulesExclusionList, IRatDocument document);
    }
}

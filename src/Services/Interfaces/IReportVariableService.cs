using System.Collections.Generic;
using Data;

namespace Services.Interfaces
{
    /// <summary>
    /// Service for working with report variables and variable hierarchies
    /// </summary>
    public interface IReportVariableService
    {
        /// <summary>
        /// Loads the report variables from the document
        /// </summary>
        /// <param name="document">RAT document to load report variables from - 
        /// can be a null reference; in that case all existing report variables will be removed
        /// </param>
        void LoadDocument(IRatDocument document);

        /// <summary>
        /// Returns all the existing report variables
        /// </summary>
        /// <param name="includeCustomEntry">If true, an artificial "custom" report variable will be added to the list</param>
        IEnumerable<IReportVariable> GetReportVariables(bool includeCustomEntry);

        /// <summary>
        /// Gets report variable hierarchy for all the report variables loaded into the service
        /// </summary>
        /// <param name="includeCustomEntry">If true, an artificial "custom" report variable will be added to the list</param>
        /// <returns>Report variable hierarchy</returns>
        IEnumerable<IReportVariableHierarchyItem> GetReportVariablesHierarchy(bool includeCustomEntry);

        /// <summary>
        /// Updates the data in the provided report variables using the provided data adaptors
        /// </summary>
        /// <param name="reportVariablesDataAdaptors">Collection of report variable data adaptors</param>
        /// <param name="document">RAT document containing the report variables to be updated</param>
        /// <param name="reportVariablesToRefresh">Collection of report variables to refresh</param>
        /// <returns>Collection of report variable IDs which could not be updated</returns>
        IReadOnlyCollection<string> RefreshReportVariablesDataAdaptors(
            IEnumerable<IRefreshReportVariablesDataAdaptor> reportVariablesDataAdaptors, IRatDocument document, IReadOnlyCollection<IReportVariable> reportVariablesToRefresh);

        /// <summary>
        /// If true, suppresses report variable changed event
        /// </summary>
        bool ShouldSuppressReportVariableChangedEvent { get; set; }
    }
}

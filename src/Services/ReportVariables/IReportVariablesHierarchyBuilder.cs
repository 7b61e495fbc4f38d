using System.Collections.Generic;
using Data;

namespace Services.ReportVariables
{
    /// <summary>
    /// Report variable hierarchy builder
    /// </summary>
    internal interface IReportVariablesHierarchyBuilder
    {
        /// <summary>
        /// Builds a report variable hierarchy from a collection of top level (i.e. non-child) report variables 
        /// </summary>
        /// <param name="reportVariables">Top level report variables to build the hierarchy from</param>
        /// <returns>A collection of hierarchy items</returns>
        IEnumerable<IReportVariableHierarchyItem> BuildHierarchy(IEnumerable<IReportVariable> reportVariables);
    }
}

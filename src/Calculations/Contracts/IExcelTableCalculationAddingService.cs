using System.Collections.Generic;
using Data;
using FlexCel.XlsAdapter;

namespace Calculations.Contracts
{
    /// <summary>
    /// Represents a service which adds calculations to Excel tables.
    /// </summary>
    public interface IExcelTableCalculationAddingService
    {
        /// <summary>
        /// Processes tables by adding calculations to them.
        /// </summary>
        /// <param name="document">The document.</param>
        /// <param name="xlsFile">The XLS file.</param>
        /// <param name="tableContexts">The table contexts of the tables for which calculations need to be calculated.</param>
        void ProcessTables(IRatDocument document, XlsFile xlsFile, IReadOnlyCollection<ExcelTableContext> tableContexts);
    }
}

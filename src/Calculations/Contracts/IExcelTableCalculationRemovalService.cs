using System.Collections.Generic;
using Data;
using FlexCel.XlsAdapter;

namespace Calculations.Contracts
{
    /// <summary>
    /// Represents a service which removes calculations from Excel tables.
    /// </summary>
    public interface IExcelTableCalculationRemovalService
    {
        /// <summary>
        /// Processes tables by removing calculations from them.
        /// </summary>
        /// <param name="xlsFile">The XLS file.</param>
        /// <param name="tableContexts">The table contexts of the tables for which calculations need to be removed.</param>
        void ProcessTables(XlsFile xlsFile, IReadOnlyCollection<ExcelTableContext> tableContexts);
    }
}

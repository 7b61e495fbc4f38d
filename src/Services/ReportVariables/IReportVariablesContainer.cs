/*
 * Declares a mutable store of report variables, exposed as an enumerable and changed one at a
 * time, in batches, or by clearing it.
 */
using System.Collections.Generic;
using Data;

namespace Services.ReportVariables
{
    internal interface IReportVariablesContainer
    {
        IEnumerable<IReportVariable> ReportVariables { get; }

        void Add(IReportVariable reportVariable);

        void AddRange(IEnumerable<IReportVariable> reportVariables);

        void Remove(IReportVariable reportVariable);

        void RemoveRange(IEnumerable<IReportVariable> reportVariable);

        void Clear();
    }
}

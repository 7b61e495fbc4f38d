/*
 * Refreshes a set of report variables in a document, returning strings, and checks whether one
 * variable is used there.
 */
using System.Collections.Generic;

namespace Data
{
    public interface IRefreshReportVariablesDataAdaptor
    {
        IEnumerable<string> RefreshReportVariables(IRatDocument document,
            IReadOnlyCollection<IReportVariable> variables);

        bool CheckReportVariableUsed(IRatDocument document, IReportVariable variable);
    }
}

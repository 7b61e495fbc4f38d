/*
 * Narrows items to those used in report variables and returns a read-only collection; the
 * IIdentity<string> constraint means each item carries a string identity.
 */
using System.Collections.Generic;
using Common;

namespace Services.Contracts.ReportVariables
{
    public interface IReportVariableItemUsageFilter
    {
        IReadOnlyCollection<TItem> FilterItemsUsedInReportVariables<TItem> (
            IEnumerable<TItem> items)
            where TItem : IIdentity<string>;
    }
}

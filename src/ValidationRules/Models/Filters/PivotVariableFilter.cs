/*
 * Filter with no settings beyond IsComplement. It has no element entry in
 * ContainerFilterBase.Filters, so it isn't written as a child of And or Or filters.
 */
using ValidationRules.Models.Filters.BaseFilters;

namespace ValidationRules.Models.Filters
{
    public sealed class PivotVariableFilter : FilterBase
    {
        public PivotVariableFilter()
        {
        }

        public PivotVariableFilter(bool isComplement)
            : base(isComplement)
        {
        }
    }
}

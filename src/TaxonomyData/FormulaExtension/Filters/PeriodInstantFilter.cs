/*
 * Period instant filter that uses the inherited date and time expressions unchanged.
 */
namespace TaxonomyData.FormulaExtension.Filters
{
    internal class PeriodInstantFilter : PeriodModelFilterBase
    {
    }
}

/*
 * Period aspect kind, forever, instant or duration; NotSet is the zero default.
 */
namespace TaxonomyData.FormulaExtension
{
    public enum PeriodAspectType
    {
        NotSet,
        Forever,
        Instant,
        Duration
    }
}

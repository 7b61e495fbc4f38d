/*
 * Enumerates concept label roles: standard and short labels, their negated forms, period start and
 * end, net, total, negated total, and Other.
 */
namespace TaxonomyData.Enums
{
    /// <summary>
    /// International XBRL label role
    /// </summary>
    public enum LabelRole
    {
        Standard,
        NegatedStandard,
        ShortStandard,
        NegatedShortStandard,
        PeriodStart,
        PeriodEnd,
        Net,
        Total,
        NegatedTotal,
        Other
    }
}

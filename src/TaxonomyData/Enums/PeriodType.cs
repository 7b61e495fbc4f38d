/*
 * Period type of a concept, Instant or Duration, each with a localizable description key;
 * NotApplicable is the zero default.
 */
using Common.Helpers;

namespace TaxonomyData.Enums
{
    public enum PeriodType
    {
        [IgnoreEnumMember]
        NotApplicable,

        [LocalizableDescription("InstantPeriodTypeDescription")]
        Instant,
        
        [LocalizableDescription("DurationPeriodTypeDescription")]
        Duration
    }
}

/*
 * Period wording modes; ForThePeriodEnding is 0, so it is the default.
 */
using System.ComponentModel;

namespace Data.Enums
{
    public enum PeriodsMode
    {
        [Description("For the period ending")]
        ForThePeriodEnding = 0,
        [Description("As at")]
        AsAt,
    }
}

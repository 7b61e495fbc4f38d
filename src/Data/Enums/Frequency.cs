/*
 * Reporting frequencies; each member's Description text is the same as its name.
 */
using System.ComponentModel;

namespace Data.Enums
{
    public enum Frequency
    {
        [Description("Annual")]
        Annual,

        [Description("Biannual")]
        Biannual,

        [Description("Quarterly")]
        Quarterly,

        [Description("Monthly")]
        Monthly
    }
}

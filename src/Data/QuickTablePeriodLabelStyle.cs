using Common.Helpers;

namespace Data
{
    /// <summary>
    /// The period date display style
    /// </summary>
    public enum QuickTablePeriodLabelStyle : byte
    {
        /// <summary>
        /// Zero is the default; the attribute marks it as a member to skip.
        /// </summary>
        [IgnoreEnumMember]
        NotSet = 0,

        Year,

        YearAndMonth,

        FullDate
    }
}

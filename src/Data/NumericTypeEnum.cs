/*
 * Numeric fact kinds; NotSet, at 0, is the default.
 */
namespace Data
{
    public enum NumericTypeEnum : byte
    {
        NotSet,

        Monetary,

        Shares,

        Pure,

        PerShare,

        Other
    }
}

/*
 * NotSet is 0 and the default; six comparison operators follow as 1 to 6.
 */
namespace Data
{
    public enum IntervalOperation : byte
    {
        NotSet,
        Equals,
        NotEquals,
        GreaterThan,
        LessThan,
        GreaterThanEqualTo,
        LessThanEqualTo
    }
}

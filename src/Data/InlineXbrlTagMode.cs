/*
 * NotSet is 0 and the default; the five tag kinds follow as 1 to 5.
 */
namespace Data
{
    public enum InlineXbrlTagMode : byte
    {
        NotSet = 0,
        Numerator,
        Denominator,
        NonFraction,
        Fraction,
        NonNumeric
    }
}

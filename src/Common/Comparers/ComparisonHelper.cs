/*
 * Treats two optional floats as equal when they differ by less than 0.0001, counting a missing
 * value as zero, so null equals 0.
 */
using System;


namespace Common.Comparers
{
    public static class ComparisonHelper
    {
        public static bool AreEquivalent(float? x, float? y)
        {
            return ((!x.HasValue && !y.HasValue)
                    || (!x.HasValue && (y == 0)) || (!y.HasValue && (x == 0))
                    || (x.HasValue && y.HasValue && Math.Abs(x.Value - y.Value) < 0.0001));
        }
    }
}

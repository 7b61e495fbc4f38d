/*
 * Decimal comparisons that treat values closer than Tolerance as equal, along with
 * rounding-toward-zero and scale helpers. Every ordering test is built on IsEqual.
 */
using System;

namespace Common.Extensions {
    public static class DecimalExtensions {
        public static readonly decimal Tolerance = 0.0000000001m;

        /// <summary>
        /// Two values that differ by less than 1e-10 count as equal, so IsLessThan(1m,
        /// 1.00000000001m) returns false.
        /// </summary>
        public static bool IsEqual(this decimal a, decimal b) => a == b || Math.Abs(a - b) < Tolerance;

        public static bool IsNotEqual(this decimal a, decimal b) => !a.IsEqual(b);

        public static decimal Abs(this decimal value) => Math.Abs(value);

        public static bool IsLessEqualThan(this decimal a, decimal b) => a.IsEqual(b) || a < b;

        public static bool IsGreaterEqualThan(this decimal a, decimal b) => a.IsEqual(b) || a > b;

        public static bool IsLessThan(this decimal a, decimal b) => a.IsNotEqual(b) && a < b;

        public static bool IsGreaterThan(this decimal a, decimal b) => a.IsNotEqual(b) && a > b;

        /// <summary>
        /// Math.Round may round away from zero, and when it does, one unit at the given scale is
        /// taken back. For example, 1.26 at 1 decimal rounds to 1.3, and subtracting 0.1 gives 1.2.
        /// Likewise -1.26 gives -1.2.
        /// </summary>
        public static decimal Truncate(this decimal value, int decimals) {
            var truncated = Math.Round(value, decimals);

            if (value > 0 && truncated > value) {
                return truncated - new decimal(1, 0, 0, false, (byte)decimals);
            }

            if (value < 0 && truncated < value) {
                return truncated + new decimal(1, 0, 0, false, (byte)decimals);
            }

            return truncated;
        }

        /// <summary>
        /// Dividing by one written with many decimal places strips trailing zeros from the scale,
        /// so 1.500m becomes 1.5m.
        /// </summary>
        public static decimal TruncateRedundantZeros(this decimal value) => value / 1.000000000000000000000000000000000M;

        /// <summary>
        /// Bits 16–23 of the fourth element of GetBits hold the scale. For 1.500m the trailing
        /// zeros are stripped to give 1.5m, so the result is 1.
        /// </summary>
        public static decimal GetDecimalDigitsNumber(this decimal value)
            => (decimal)(decimal.GetBits(value.TruncateRedundantZeros())[3] >> 16 & 0xff);
    }
}

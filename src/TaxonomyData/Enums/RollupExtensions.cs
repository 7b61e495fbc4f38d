/*
 * Maps a roll-up type to a signed decimal weight: NotApplicable gives 0, Add gives 1 and Subtract
 * gives -1.
 */
using System;

namespace TaxonomyData.Enums
{
    public static class RollupExtensions
    {
        public static decimal GetWeight(this RollupType rollupType)
        {
            switch (rollupType)
            {
                case RollupType.NotApplicable:
                    return decimal.Zero;
                case RollupType.Add:
                    return decimal.One;
                case RollupType.Subtract:
                    return decimal.MinusOne;
                
                // Any other value, such as (RollupType)7 cast from an integer, throws
                // ArgumentOutOfRangeException.
                default:
                    throw new ArgumentOutOfRangeException(string.Format("Unsupported '{0}' roll-up type", rollupType));
            }
        }
    }
}

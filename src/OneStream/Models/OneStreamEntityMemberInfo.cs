/*
 * An entity member row that also carries a default member for each of the eight UD dimensions.
 * GetDefault picks the default that matches a given UD dimension.
 */
using System;

namespace OneStream.Models
{
    public sealed class OneStreamEntityMemberInfo : OneStreamMemberInfo
    {
        public string UD1Default { get; set; }

        public string UD2Default { get; set; }

        public string UD3Default { get; set; }

        public string UD4Default { get; set; }

        public string UD5Default { get; set; }

        public string UD6Default { get; set; }

        public string UD7Default { get; set; }

        public string UD8Default { get; set; }

        public string GetDefault(OneStreamDimension dimension)
        {
            var index = 0;
            // The loop stops at the dimension's position in OneStreamDimension.UD. When nothing
            // matches, the index is left at UD.Count.
            for (; index < OneStreamDimension.UD.Count; index++)
            {
                if (dimension == OneStreamDimension.UD[index])
                { 
                    break; 
                }
            }

            // This makes the index one-based, so UD[0] maps to UD1Default. If UD holds eight
            // entries, an unmatched dimension becomes 9 and reaches the throwing arm.
            index++;

            return index switch {
                1 => UD1Default,
                2 => UD2Default,
                3 => UD3Default,
                4 => UD4Default,
                5 => UD5Default,
                6 => UD6Default,
                7 => UD7Default,
                8 => UD8Default,
                _ => throw new InvalidOperationException($"Dimension {dimension.Name} is not UD dimension!"),
            };
        }
    }
}

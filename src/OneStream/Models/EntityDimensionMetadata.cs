/*
 * Holds entity member rows, which add per-UD default members to the common member info.
 */
using System.Collections.Generic;

namespace OneStream.Models
{
    public sealed class EntityDimensionMetadata
    {
        public List<OneStreamEntityMemberInfo> DimensionTable { get; set; }
    }
}

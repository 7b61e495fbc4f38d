/*
 * Holds a dimension's member rows as child-parent entries that get linked into a tree.
 */
using System.Collections.Generic;

namespace OneStream.Models
{
    public sealed class DimensionMetadata
    {
        public List<OneStreamMemberInfo> DimensionTable { get; set; }
    }
}

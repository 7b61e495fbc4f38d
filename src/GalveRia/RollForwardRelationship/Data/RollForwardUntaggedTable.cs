/*
 * Holds an empty, mutable list that callers fill with untagged cells through Cells.
 */
using System.Collections.Generic;
using Common.Extensions;
using Data;

namespace GalveRia.RollForwardRelationship.Data
{
    internal sealed class RollForwardUntaggedTable
    {
        public IList<RollForwardUntaggedCell> Cells { get; } = new List<RollForwardUntaggedCell>();
    }
}

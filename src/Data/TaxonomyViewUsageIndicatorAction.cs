/*
 * Serializable usage indicator action: NotSet, Add or Remove.
 */
using System;

namespace Data
{
    [Serializable]
    public enum TaxonomyViewUsageIndicatorAction : byte
    {
        NotSet = 0,

        Add,

        Remove
    }
}

/*
 * Serializable levels of taxonomy configuration, from jurisdiction down to item.
 */
using System;

namespace Data
{
    [Serializable]
    public enum TaxonomyConfigurationEnum : byte
    {
        NotSet = 0,
        Jurisdiction,
        SubmittingAuthority,
        TaxonomyGroup,
        TaxonomyItem
    }
}

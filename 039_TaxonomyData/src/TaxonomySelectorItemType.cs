using Common.Helpers;

namespace TaxonomyData
{
    public enum TaxonomySelectorItemType
    {
        [IgnoreEnumMember]
        NotSet,

        Jurisdiction,
        SubmittingAuthority,
        TaxonomyGroup,
        TaxonomyItem
    }
}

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
        TaxonomyItem,
        // Another version's member, which 032's TaxonomySelectorItemTypeToImageConverter names.
        Section
    }
}

using Common.Helpers;

namespace TaxonomyData
{
    public enum ContextElementType
    {
        [IgnoreEnumMember]
        NotSet,

        Segment,
        Scenario,
        // Another version's member, which 032's TagSelectionCommand names.
        Default
    }
}

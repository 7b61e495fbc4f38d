/*
 * Names the context part a value belongs to, Segment or Scenario; NotSet comes first and so is the
 * zero default.
 */
using Common.Helpers;

namespace TaxonomyData
{
    public enum ContextElementType
    {
        [IgnoreEnumMember]
        NotSet,

        Segment,
        Scenario
    }
}

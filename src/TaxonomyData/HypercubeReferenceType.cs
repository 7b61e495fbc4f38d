/*
 * How a hypercube is referenced: All, NotAll or Conjoined; NotSet is marked IgnoreEnumMember.
 */
using Common.Helpers;

namespace TaxonomyData
{
    public enum HypercubeReferenceType
    {
        [IgnoreEnumMember]
        NotSet,
        All,
        NotAll,
        Conjoined
    }
}

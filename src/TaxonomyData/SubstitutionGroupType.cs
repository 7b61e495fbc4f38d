/*
 * Substitution group of a concept: tuple, item, hypercube or dimension; NotSet is marked
 * IgnoreEnumMember.
 */
using Common.Helpers;

namespace TaxonomyData
{
    public enum SubstitutionGroupType
    {
        [IgnoreEnumMember]
        NotSet,

        Tuple,
        Item,
        HyperCube,
        Dimension
    }
}

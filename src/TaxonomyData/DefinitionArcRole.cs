/*
 * Lists the definition arc roles, from general-special and essence-alias links to the hypercube,
 * dimension, domain and default-member arcs; NotSet, the zero default, is marked IgnoreEnumMember.
 */
using Common.Helpers;

namespace TaxonomyData
{
    /// <summary>
    /// International definition arc
    /// </summary>
    public enum DefinitionArcRole
    {
        [IgnoreEnumMember]
        NotSet,
        All,
        NotAll,
        GeneralToSpecial,
        EssenceToAlias,
        SimilarTuple,
        RequiresElement,
        HypercubeToDimension,
        DimensionToDomain,
        DomainToMember,
        DimensionToDefaultMember
    }
}

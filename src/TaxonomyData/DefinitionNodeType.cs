/*
 * Classifies a definition node by its role, such as general or special, essence or alias,
 * hypercube, dimension, domain or domain member, with typed forms; NotSet is the zero default.
 */
using Common.Helpers;

namespace TaxonomyData
{
    public enum DefinitionNodeType
    {
        [IgnoreEnumMember]
        NotSet,

        General,
        Special,
        Essence,
        Alias,
        SimilarTuple,
        RequiresElement,
        PrimaryItem,
        Hypercube,
        Dimension,
        DomainMember,
        Domain,
        TypedDomain,
        TypedDimension
    }
}

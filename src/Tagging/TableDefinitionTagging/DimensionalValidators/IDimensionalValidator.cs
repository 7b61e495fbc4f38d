/*
 * Declares a validator that checks a taxonomy node against a hypercube role in a given mode and
 * exposes its hypercube, context element and selected members.
 */
namespace Tagging.TableDefinitionTagging.DimensionalValidators
{
    using Contracts;

    using Data;

    using System.Collections.Generic;

    using TaxonomyData;

    internal interface IDimensionalValidator
    {
        HypercubeNode ValidHyperCube { get; }

        ContextElementType ContextElement { get; }

        IEnumerable<BaseDomainMemberReference> SelectedDimensionMembers { get; }

        bool Validate(TaxonomyNode taxonomyNode, string hypercubeRole, ValidationMode mode);
    }
}

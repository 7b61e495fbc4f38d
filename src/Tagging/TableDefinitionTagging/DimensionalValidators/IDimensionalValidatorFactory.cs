/*
 * Declares three ways to build a dimensional validator from a taxonomy and selected dimension
 * members: full, common-context, and variable-row table.
 */
namespace Tagging.TableDefinitionTagging.DimensionalValidators
{
    using System.Collections.Generic;

    using Data;

    internal interface IDimensionalValidatorFactory
    {
        IDimensionalValidator CreateFullDimensionalValidator(
            ApplicationTaxonomy taxonomy,
            IEnumerable<BaseDomainMemberReference> selectedDimensionMembers);

        /// <summary>
        /// This variant also takes an index of valid dimensional keys and a flag saying whether the
        /// cell is the first.
        /// </summary>
        IDimensionalValidator CreateVariableRowTableDimensionalValidator(
            ApplicationTaxonomy taxonomy,
            IEnumerable<BaseDomainMemberReference> selectedDimensionMembers,
            DimensionalKeyIndex validDimensionalKeys,
            bool isFirstCell);

        IDimensionalValidator CreateCommonContextValidator(
            ApplicationTaxonomy taxonomy,
            IEnumerable<BaseDomainMemberReference> selectedDimensionMembers);
    }
}

/*
 * Builds one enriched-taxonomy message string from a single formula-linkbase validation result.
 */
using Validation.FormulaLinkbase.Contracts;

namespace Validation
{
    internal interface IEnrichedTaxonomyMessageResolver
    {
        string CreateEnrichedTaxonomyMessages(ValidationResult validationResult);
    }
}

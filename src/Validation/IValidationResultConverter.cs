/*
 * Converts formula-linkbase validation results into generic display-format results, formatted with
 * a given culture. A flag selects enriched taxonomy messages instead of the plain ones.
 */
using Validation.FormulaLinkbase.Contracts;
using Data;
using System.Collections.Generic;
using System.Globalization;

namespace Validation
    {
    internal interface IValidationResultConverter
    {
        IEnumerable<Contracts.IValidationResult> GetFormulaLinkbaseResultsInDisplayFormat(IReadOnlyCollection<ValidationResult> validationResults, bool shouldUseEnrichedTaxonomyMessagesInsteadMessage, IRatDocument document, CultureInfo cultureInfo);
    }
}

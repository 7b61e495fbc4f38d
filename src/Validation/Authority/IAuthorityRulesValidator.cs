/*
 * Defines how a document is checked against authority rules, returning generic validation results,
 * with duplicate-fact consistency checked through a separate call.
 */
using System.Collections.Generic;
using Validation.Contracts;
using Validation.Properties;
using Data;
using Validation.Authority.Rules;
using Validation.Authority.Validators;

namespace Validation.Authority
{
    internal interface IAuthorityRulesValidator
    {
        /// <summary>
        /// Takes the document, the chosen authority configuration item and a report-validation
        /// flag.
        /// </summary>
        IEnumerable<IValidationResult> Validate(IRatDocument document, ValidationConfigurationDisplayItem authority, bool isReportValidation);
        IEnumerable<IValidationResult> ValidateForInconsistentDuplicateFacts(IRatDocument document);
    }
}

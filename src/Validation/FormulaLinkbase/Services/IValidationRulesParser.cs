namespace Validation.FormulaLinkbase.Services
{
    using Models;
    using System.Collections.Generic;

    /// <summary>
    /// An interface for validation rules parsers
    /// </summary>    
    [Modules.Interception.DoNotDelegate]
    internal interface IValidationRulesParser
    {
        /// <summary>
        /// Parses the validation rules.
        /// </summary>
        /// <param name="rules">The rules.</param>
        /// <param name="languageCode">The language code.</param>
        IEnumerable<ValidationRule> ParseValidationRules(
            IEnumerable<ValidationRules.Models.ValidationRule> rules,
            string languageCode);
    }
}

/*
 * Describes one validation rule: its id, assertion, severity, display expression, and descriptions
 * and taxonomy error messages keyed by language code. Both message lookups share one rule. They
 * return the text for the requested language if present, and otherwise another available
 * language's text.
 */
using System.Collections.Generic;
using System.Linq;
using Common;
using Validation.FormulaLinkbase.Contracts;
using Validation.FormulaLinkbase.Models.Assertions;

namespace Validation.FormulaLinkbase.Models
{
    internal sealed class ValidationRule : IIdentity<string>
    {
        private readonly IReadOnlyDictionary<string, string> _descriptionsByLanguageCode;
        private readonly IReadOnlyDictionary<string, string> _taxonomyErrorMessagesByLanguageCode;

        public ValidationRule(string id, IAssertion assertion, Severity severity,
            IReadOnlyDictionary<string, string> descriptionsByLanguage,
            IReadOnlyDictionary<string, string> taxonomyErrorMessagesByLanguage, string displayExpression)
        {
            Id = id;
            Assertion = assertion;
            Severity = severity;
            _descriptionsByLanguageCode = descriptionsByLanguage;
            _taxonomyErrorMessagesByLanguageCode = taxonomyErrorMessagesByLanguage;
            DisplayExpression = displayExpression;
        }

        public string Id { get; }
        public IAssertion Assertion { get; }
        public Severity Severity { get; }
        public string DisplayExpression { get; }

        public string TryGetDescription(string languageCode)
        {
            return TryGetMessage(_descriptionsByLanguageCode, languageCode);
        }

        public string TryGetTaxonomyErrorMessage(string languageCode)
        {
            return TryGetMessage(_taxonomyErrorMessagesByLanguageCode, languageCode);
        }

        private static string TryGetMessage(IReadOnlyDictionary<string, string> messagesByLanguage, string languageCode)
        {
            // If the language is missing, the lookup falls back to whichever value the dictionary
            // enumerates first. It returns null only when the dictionary is empty.
            return messagesByLanguage.TryGetValue(languageCode, out string message)
                ? message
                : messagesByLanguage.Values.FirstOrDefault();
        }
    }
}

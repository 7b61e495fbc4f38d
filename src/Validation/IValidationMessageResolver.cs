/*
 * Produces a message from an expression pattern and an assertion result, using an optional
 * placeholder for missing values and groups of duplicated facts.
 */
using Validation.FormulaLinkbase.Contracts;
using Data;
using Tagging.Contracts;
using SuccincT.Options;

namespace Validation
{
    internal interface IValidationMessageResolver
    {
        string CreateValidationMessage(string expressionPattern, AssertionResult assertionResult, Option<string> missingValuePlaceholder, IRatDocument document, FactGroupsContainer duplicatedFactGroupsContainer);
    }
}

/*
 * Contract for evaluating a custom rule against a document into a CustomValidationRuleResult, and
 * for looking up an anchor's name within a document.
 */
using Data;
using Data.Interfaces;

namespace Validation.Contracts.CustomValidation
{
    public interface ICustomValidationService
    {
        CustomValidationRuleResult GetCustomValidationRuleResult(ICustomValidationRuleViewModel rule,
            IRatDocument document);

        string GetCustomValidationAnchorName(string anchorId, IRatDocument document);
    }
}

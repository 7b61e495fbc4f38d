/*
 * Contract that builds one custom validation rule view model from a collection of anchor ids.
 */
using Data.Interfaces;

using System.Collections.Generic;

namespace Validation.Contracts.CustomValidation
{
    public interface ICustomSuppressionRuleFactory
    {
        ICustomValidationRuleViewModel CreateSuppressIfAllValuesAreZeroRule(IReadOnlyCollection<string> anchorIds);
    }
}

/*
 * Supplies the free-format authority rules that belong to a given authority configuration item, as
 * a sequence.
 */
using System.Collections.Generic;
using Validation.Authority.Rules;
using Data;

namespace Validation.Authority
{
    internal interface IFreeFormatAuthorityValidationRulesFactory
    {
        IEnumerable<IFreeFormatAuthorityValidationRule> GetValidationRules(ValidationConfigurationDisplayItem authority);
    }
}

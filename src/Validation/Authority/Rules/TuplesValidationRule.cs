/*
 * Configures the free-format tuple rule with the Tuple condition and field.
 * GetConditionDescription yields empty text for it unless ConditionOverride is set.
 */
using Common.Helpers;
using Data;
using Common;
using Validation.Authority.Rules;

namespace Validation.Authority.Rules
{
  internal sealed class TuplesValidationRule : AuthorityValidationRule, IFreeFormatAuthorityValidationRule
  {
    public TuplesValidationRule()
    {
      ConditionType = ValidationConditionType.Tuple;
      XbrlItemTypeAndField = ValidationXbrlItemTypeAndField.Tuple;
      Category = Properties.Resources.TuplesValidationCategory;
      PassMessage = Properties.Resources.TuplesAuthorityValidationRulePassMessage;
    }
  }
}

/*
 * Configures a duplicate-value rule for both free-format and fixed-format documents; it targets no
 * specific XBRL field and sets only a category and a pass message.
 */
using Common.Helpers;
using Data;
using Validation.Authority.Rules;

namespace Validation.Authority.Rules
{
  /// <summary>
  /// All inconsistent duplicates should have been remved.
  /// </summary>
  internal sealed class InconsistentDuplicateFactsValidationRule : AuthorityValidationRule, IFreeFormatAuthorityValidationRule, IFixedFormatAuthorityValidationRule
  {
    public InconsistentDuplicateFactsValidationRule()
    {
      // GetConditionDescription formats the DuplicateValue template with this field's description
      // and the unset readable name.
      ConditionType = ValidationConditionType.DuplicateValue;
      XbrlItemTypeAndField = ValidationXbrlItemTypeAndField.NotSet;
      Category = Properties.Resources.InconsistentDuplicateFactsValidationCategory;
      PassMessage = Properties.Resources.DuplicateValueAuthorityValidationRulePassMessage;
    }
  }
}

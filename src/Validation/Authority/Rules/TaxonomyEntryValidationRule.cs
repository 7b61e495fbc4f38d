/*
 * Configures the free-format rule that checks every referenced taxonomy against the authority's
 * accepted taxonomy items, which it copies into DataSetOverride. Its condition type has no case in
 * GetConditionDescription, so the description is empty unless ConditionOverride is set.
 */
using Data;
using System.Linq;

namespace Validation.Authority.Rules
{
  internal sealed class TaxonomyEntryValidationRule : AuthorityValidationRule, IFreeFormatAuthorityValidationRule
  {
    public TaxonomyEntryValidationRule(ValidationConfigurationDisplayItem authority)
    {
      ConditionType = ValidationConditionType.SubmittableTaxonomyEntry;
      XbrlItemTypeAndField = ValidationXbrlItemTypeAndField.TaxonomyReference;
      Category = Properties.Resources.TaxonomyReferencesValidationCategory;
      PassMessage = Properties.Resources.TaxonomyEntryAuthorityValidationRulePassMessage;
      DataSetOverride = authority.TaxonomyValidationItems.ToList();
    }
  }
}

/*
 * Configures the free-format rule that limits how many taxonomies a document may reference, taking
 * the limit and the accepted taxonomy items from the given authority.
 */
using Data;
using System.Linq;

namespace Validation.Authority.Rules
{
  internal sealed class TaxonomyEntryCountValidationRule : AuthorityValidationRule, IFreeFormatAuthorityValidationRule
  {
    public TaxonomyEntryCountValidationRule(ValidationConfigurationDisplayItem authority)
    {
      ConditionType = ValidationConditionType.TaxonomyEntryCount;
      XbrlItemTypeAndField = ValidationXbrlItemTypeAndField.TaxonomyReference;
      Category = Properties.Resources.TaxonomyReferencesValidationCategory;
      PassMessage = Properties.Resources.TaxonomyEntryCountAuthorityValidationRulePassMessage;
      // TaxonomyEntryCountValidator reads this back with an int cast.
      ValueOverride = authority.AllowedTaxonomyEntries;
      // ToList copies the items when the rule is built.
      DataSetOverride = authority.TaxonomyValidationItems.ToList();
    }
  }
}

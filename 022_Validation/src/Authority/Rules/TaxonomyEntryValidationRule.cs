using Data;
using System.Linq;

namespace Validation.Authority.Rules
{
  internal sealed class TaxonomyEntryValidationRule : AuthorityValidationRule, IFreeFormatAuthorityValidationRule
  {
    /// <summary>
    /// Copies the allowed taxonomy items, which the entry validator checks the document's
    /// references against.
    /// </summary>
    public TaxonomyEntryValidationRule(ValidationConfigurationDisplayItem authority)
    {
      ConditionType = ValidationConditionType.TaxonomyEntry;
      XbrlItemTypeAndField = ValidationXbrlItemTypeAndField.TaxonomyReferences;
      Category = Properties.Resources.TaxonomyReferencesValidationCategory;
      PassMessage = Properties.Resources.TaxonomyEntryAuthorityValidationRulePassMessage;
      DataSetOverride = authority.TaxonomyValidationItems.ToList();
    }
  }
}

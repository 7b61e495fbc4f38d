/*
 * Checks that the number of taxonomies a document references lies between one and the authority's
 * allowed count. Each reference is matched to the first accepted item with the same id, and
 * unmatched references are not counted. The allowed and counted numbers are kept in fields for the
 * fail message.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Extensions;
using Data;
using Data.Interfaces;
using Services.Contracts.Validation;
using Validation.Authority.Rules;

namespace Validation.Authority.Validators
{
  internal sealed class TaxonomyEntryCountValidator : AuthorityValidatorBase
  {
    private int _allowedTaxonomiesCount;
    private int _referencedTaxonomiesCount;
    private bool _referencesValid;
    private bool _entriesCompatibleMode;

    public TaxonomyEntryCountValidator(IAuthorityValidationRule rule, IValidationService validationService)
      : base(rule, validationService)
    {
    }

    protected override IEnumerable<AuthorityValidationResult> ValidateImpl(
      IEnumerable<object> items, IRatDocument document)
    {
      // Throws if ValueOverride is not a boxed int; TaxonomyEntryCountValidationRule stores the
      // authority's allowed count there.
      _allowedTaxonomiesCount = (int)Rule.ValueOverride;
      var taxonomyItems = items.Cast<TaxonomyValidationItem>().ToList();
      var allReferences = document.TaxonomyReferences.GetAllTaxonomies();
      var names = new List<string>();
      var validatedItems = new List<TaxonomyValidationItem>();

      foreach (var reference in allReferences)
      {
        var itemsToValidate = taxonomyItems.Where(item => item.TaxonomyId == reference.UniqueId).ToList();
        if(itemsToValidate.Any())
        {
          var name = itemsToValidate.First().TaxonomyGroupName;
          names.Add(name);
          validatedItems.Add(itemsToValidate.First());
        }
      }

      // All is true for an empty list, so no matches gives compatible mode with a count of zero.
      _entriesCompatibleMode = validatedItems.All(item => item.EntriesCompatible);

      // When every matched item is compatible, taxonomies sharing a group name count once;
      // otherwise each matched reference counts. With an allowed count of 1, references A and B in
      // one group count as 1 and pass, but if B is incompatible the count is 2 and the check
      // fails.
      _referencedTaxonomiesCount = _entriesCompatibleMode ? names.Distinct().Count() : validatedItems.Count;

      // Zero matched references fail, just as exceeding the limit does.
      _referencesValid = _referencedTaxonomiesCount <= _allowedTaxonomiesCount &&
                         _referencedTaxonomiesCount > 0;

      return new AuthorityValidationResult
      {
        Category = Rule.Category,
        PassOrFail = _referencesValid,
        Message = GetMessage(_referencesValid)
      }.Yield();
    }

    protected override string GetValidatorPassMessage()
    {
      return Rule.PassMessage;
    }

    protected override string GetValidatorFailMessage()
    {
      return string.Format(
        Properties.Resources.TaxonomyEntryCountValidatorFailMessage, _allowedTaxonomiesCount, _referencedTaxonomiesCount);
    }
  }
}

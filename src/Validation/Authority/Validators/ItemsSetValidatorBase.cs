/*
 * Base for validators that check each item of one type on its own. ValidateImpl keeps only items
 * of type T and runs ValidateItem on each. It returns the failures, or the base class's pass
 * result when nothing failed.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Extensions;
using Data;
using Services.Contracts.Validation;
using Validation.Authority.Rules;

namespace Validation.Authority.Validators
{
  internal abstract class ItemsSetValidatorBase<T> : AuthorityValidatorBase
  {
    protected abstract AuthorityValidationResult ValidateItem(T item, IRatDocument document);

    protected ItemsSetValidatorBase(IAuthorityValidationRule rule, IValidationService validationService)
      : base(rule, validationService)
    {
    }

    protected override IEnumerable<AuthorityValidationResult> ValidateImpl(IEnumerable<object> items, IRatDocument document)
    {
      // ToList runs each item's check once. Items not of type T are dropped, so an empty or
      // mismatched set yields the pass result.
      var failedValidationResults = GetValidationFailures(items.OfType<T>(), document).ToList();
      return failedValidationResults.Any() ? failedValidationResults : CreatePassResult();
    }

    private IEnumerable<AuthorityValidationResult> GetValidationFailures(
      IEnumerable<T> items, IRatDocument document)
    {
      // Results with PassOrFail true are discarded, so derived classes can return minimal pass
      // results.
      return items.Select(t => ValidateItem(t, document)).Where(r => !r.PassOrFail);
    }
  }
}

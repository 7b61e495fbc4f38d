/*
 * Checks that the document's tags use no more distinct entities than the rule's limit. It counts
 * all tags in the document and ignores the items passed in.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Extensions;
using Services.Contracts.Validation;
using Data;
using Validation.Authority.Rules;
using Data.Interfaces;

namespace Validation.Authority.Validators
{
  internal sealed class UsedEntityCountValidator : AuthorityValidatorBase
  {
    public UsedEntityCountValidator(IAuthorityValidationRule rule, IValidationService validationService)
      : base(rule, validationService)
    {
    }

    protected override IEnumerable<AuthorityValidationResult> ValidateImpl(IEnumerable<object> items, IRatDocument document)
    {
      // XbrlFieldValue must hold an integer; int.Parse throws on null or non-numeric text.
      int numEntries = int.Parse(Rule.XbrlFieldValue);
      // Tags with entity refs e1, e1 and e2 count as 2, which passes a limit of 2 or more.
      bool pass = document.XbrlTags.Items.Select(tag => tag.EntityRef).Distinct().Count() <= numEntries;
      return new AuthorityValidationResult
      {
        Category = Rule.Category,
        Message = GetMessage(pass),
        PassOrFail = pass
      }.Yield();
    }
  }
}

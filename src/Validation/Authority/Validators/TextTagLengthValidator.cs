/*
 * Fails any XBRL tag whose anchored text is null or empty, and reports the tag's full taxonomy
 * name and anchor id so the empty tag can be found.
 */
using Common.Extensions;
using Data;
using Data.Interfaces;
using EnsureThat;
using Services.Contracts.Taxonomy;
using Services.Contracts.Validation;
using System.Collections.Generic;
using Validation.Authority.Rules;


namespace Validation.Authority.Validators
{
  internal sealed class TextTagLengthValidator : ItemsSetValidatorBase<IXbrlTag>
  {
    private readonly ITaxonomyTagNameService _taxonomyTagNameService;

    public TextTagLengthValidator(IAuthorityValidationRule rule, IValidationService validationService, ITaxonomyTagNameService taxonomyTagNameService)
      : base(rule, validationService)
    {
      Ensure.That(taxonomyTagNameService, nameof(taxonomyTagNameService)).IsNotNull();
      _taxonomyTagNameService = taxonomyTagNameService;
    }

    protected override AuthorityValidationResult ValidateItem(IXbrlTag item, IRatDocument document)
    {
      var isAnchorNonEmpty = IsNonEmptyAnchor(item, document);
      // The fail message is built for every tag, but the base class keeps only results whose
      // PassOrFail is false.
      return new AuthorityValidationResult
      {
        AnchorIds = new List<string> { item.AnchorRef },
        Category = Rule.Category,
        Message = string.Format(Properties.Resources.TextTagLengthValidatorFailMessage, _taxonomyTagNameService.GetTagFullName(item, document)),
        PassOrFail = isAnchorNonEmpty
      };
    }

    /// <summary>
    /// The text comes from the base class's GetAnchorDataString. Whitespace-only text counts as
    /// non-empty because only null or empty strings fail.
    /// </summary>
    private bool IsNonEmptyAnchor(IXbrlTag tag, IRatDocument document)
    {
      var tagStringValue = GetAnchorDataString(tag, document);
      return !string.IsNullOrEmpty(tagStringValue);
    }
  }
}

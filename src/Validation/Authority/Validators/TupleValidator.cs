/*
 * Validates each tuple against its taxonomy definition. The tuple's element is looked up in its
 * own taxonomy, and the tags and tuples that refer to this tuple's id are gathered as its members.
 * The validation service then returns a message. That message becomes the result message directly,
 * so failures carry the service's text and no anchor ids.
 */
using System.Collections.Generic;
using System.Linq;
using Data;
using Data.Interfaces;
using Services.Contracts.Validation;
using Validation.Authority.Rules;
using Services.Contracts.Taxonomy;
using EnsureThat;

namespace Validation.Authority.Validators
{
  internal sealed class TupleValidator : ItemsSetValidatorBase<IXbrlTuple>
  {
    private readonly ITaxonomyService _taxonomyService;
    private readonly IValidationService _validationService;

    public TupleValidator(IAuthorityValidationRule rule, ITaxonomyService taxonomyService, 
     IValidationService validationService) : base(rule, validationService)
    {
      Ensure.That(rule, nameof(rule)).IsNotNull();
      Ensure.That(taxonomyService, nameof(taxonomyService)).IsNotNull();
      Ensure.That(validationService, nameof(validationService)).IsNotNull();

      _taxonomyService = taxonomyService;
      _validationService = validationService;
    }

    protected override AuthorityValidationResult ValidateItem(IXbrlTuple item, IRatDocument document)
    {
      var elementName = item.ElementName;
      var taxonomyId = item.TaxonomyId;
      // Takes the first node in the tuple's own taxonomy whose element name matches the tuple's.
      var taxonomyNode = _taxonomyService.GetTaxonomy(taxonomyId).TryGetFirstTaxonomyNodeByElementName(elementName);
      var allItemsForTuple = GetAllItemsForTuple(item, document);
      // A null or empty message means the tuple is valid; any other text is a failure reason.
      string message = _validationService.ValidateTuple(TupleValidationType.Validation, taxonomyNode, allItemsForTuple, item.TaxonomyId);
      var isValid = string.IsNullOrEmpty(message);

      return new AuthorityValidationResult()
      {
        Category = Rule.Category,
        Message = message,
        PassOrFail = isValid
      };
    }

    private IEnumerable<IXbrlDisplayItem> GetAllItemsForTuple(IXbrlTuple xbrlTupleContainer, IRatDocument document)
    {
      // Members are tags and tuples whose tuple reference equals this tuple's Id, combined into
      // one list of display items.
      return document.XbrlTags.GetTagsByTupleRef(xbrlTupleContainer.Id).OfType<IXbrlDisplayItem>()
        .Concat(document.XbrlTuples.GetTuplesByTupleRef(xbrlTupleContainer.Id))
        .ToList();
    }
  }
}

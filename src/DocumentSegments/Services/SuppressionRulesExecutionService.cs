/*
 * Decides whether a segment item is suppressed by evaluating its suppression rule against the
 * document. Execute loads the document and obtains the rule, either built from the item's numeric
 * tag anchors or looked up among the document's custom validation rules by id. It then runs the
 * rule through the custom validation service. The item counts as suppressed only when the rule
 * exists, is active, evaluates successfully and yields boolean true.
 */
using Services.Contracts.Validation;
using Common.Extensions;
using Data.DocumentSegments;
using Data.Interfaces;
using System.Collections.Generic;
using System;
using Validation.Contracts.CustomValidation;
using System.Linq;
using Data;
using EnsureThat;

namespace DocumentSegments.Services
{
  internal sealed class SuppressionRulesExecutionService : ISuppressionRulesExecutionService
  {
    private readonly ICustomValidationService _customValidationService;
    private readonly IRatDocumentsRepository  _documentsRepository;
    private readonly IValidationService       _validationService;
    private readonly ICustomSuppressionRuleFactory _customSuppressionRuleFactory;

    public SuppressionRulesExecutionService(
      ICustomValidationService customValidationService, 
      IRatDocumentsRepository documentsRepository, 
      IValidationService validationService,
      ICustomSuppressionRuleFactory customSuppressionRuleFactory)
    {
      Ensure.That(customValidationService, nameof(customValidationService)).IsNotNull();
      Ensure.That(documentsRepository, nameof(documentsRepository)).IsNotNull();
      Ensure.That(validationService, nameof(validationService)).IsNotNull();

      _customValidationService = customValidationService;
      _documentsRepository     = documentsRepository;
      _validationService       = validationService;
      _customSuppressionRuleFactory = customSuppressionRuleFactory;
    }

    public bool Execute(Guid documentId, IRaSegmentItem segmentItem)
    {      
      IRatDocument document       = _documentsRepository.Find(documentId);      
      ICustomValidationRuleViewModel suppressionRule = TryGetSuppressionRule(document, segmentItem);
      // A missing or inactive rule means no suppression rather than an error.
      if (suppressionRule == null || !suppressionRule.IsActive)
        return false;

      var suppressionResult = _customValidationService.GetCustomValidationRuleResult(suppressionRule, document);

      return suppressionResult.IsSuccessful && suppressionResult.IsBooleanTrue;
    }

    private ICustomValidationRuleViewModel TryGetSuppressionRule(IRatDocument document, IRaSegmentItem segmentItem)
    {
      // The SegmentItemSingleton rule type is not looked up in the document; it is built on each
      // call from the ids of all numeric tag anchors under the item.
      bool isPerformSuppressionIfAllValuesAreZeroRuleType = segmentItem.SuppressionRule.SuppressionRuleType == SuppressionRuleType.SegmentItemSingleton;

      if (isPerformSuppressionIfAllValuesAreZeroRuleType)
      {
        var anchorIds = GetAllNumericTagAnchorIds(document, segmentItem);

        return _customSuppressionRuleFactory.CreateSuppressIfAllValuesAreZeroRule(anchorIds.ToReadOnly());
      }

      // Otherwise the rule is looked up by the id held on the item, and a null result is treated
      // by Execute as no suppression.
      return document.CustomValidationRules.TryFind(segmentItem.SuppressionRule.Id);
    }

    private IEnumerable<string> GetAllNumericTagAnchorIds(IRatDocument document, IRaSegmentItem segmentItem)
    {
      // A folder contributes only the anchors of its descendants, gathered recursively, so nested
      // folders are flattened down to their segments.
      if (segmentItem is IRaSegmentFolder folder)
      {
        return folder.Children.SelectMany(ch => GetAllNumericTagAnchorIds(document, ch));
      }

      var anchors = document.TagAnchors.GetAnchorsByDocumentSegmentId(segmentItem.Id);
      // Only anchors whose data type the validation service reports as Numeric are kept, and their
      // ids are returned.
      return anchors.Where(ta => _validationService.GetTagDataType(ta.Data.Type, string.Empty) == Data.Enums.DataType.Numeric).Select(ta => ta.Id);
    }
  }
}

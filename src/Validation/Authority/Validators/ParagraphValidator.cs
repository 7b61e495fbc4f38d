/*
 * Checks, for each XBRL tag, that the tag placement service still accepts its placement in the
 * current document segment. The tag's annotation markers are found by matching their TagIdRef to
 * the tag's AnchorRef. The range from the first marker's start to the second marker's end goes to
 * the service. ValidateItem stores the element name and the service result in fields that
 * GetValidatorFailMessage reads, so the fail text always reflects the most recently validated tag.
 */
using EnsureThat;
using System.Collections.Generic;
using System.Linq;
using Common;
using Common.Extensions;
using Data;
using Data.Interfaces;
using Services.Contracts.Validation;
using Tagging.Contracts.TagPlacementValidation;
using Telerik.Windows.Documents.Model;
using Validation.Authority.Rules;

namespace Validation.Authority.Validators
{
  internal sealed class ParagraphValidator : ItemsSetValidatorBase<IXbrlTag>
  {
    /// <summary>
    /// Both fields are written by ValidateItem and read by GetValidatorFailMessage; they stay null
    /// until a tag with two markers has been validated.
    /// </summary>
    private string _elementName;
    private ITagPlacementValidationResult _validationResult;

    private readonly ITagPlacementValidationService _tagPlacementValidationService;

    public ParagraphValidator(
      IAuthorityValidationRule rule,
      IValidationService validationService,
      ITagPlacementValidationService tagPlacementValidationService)
      : base(rule, validationService)
    {
      Ensure.That(tagPlacementValidationService, nameof(tagPlacementValidationService)).IsNotNull();
      _tagPlacementValidationService = tagPlacementValidationService;
    }

    protected override AuthorityValidationResult ValidateItem(IXbrlTag item, IRatDocument document)
    {
      _elementName = item.ElementName;
      List<AnnotationMarkerBase> tagList = GetTagAnnotationPair(document, item).ToList();
      // Any count other than two matching markers passes, such as zero when no marker in the
      // current segment carries the tag's id.
      if (tagList.Count != 2)
      {
        return new AuthorityValidationResult { PassOrFail = true };
      }
      // The range runs from the first marker's start to the second marker's end, in the order the
      // markers are enumerated.
      var startPosition = tagList[0].Start();
      var endPosition = tagList[1].End();
      _validationResult = _tagPlacementValidationService.ValidateExistingTag(startPosition, endPosition);
      return !_validationResult.IsValid
        ? new AuthorityValidationResult
        {
          AnchorIds = new List<string> { item.AnchorRef },
          Category = Rule.Category,
          PassOrFail = false,
          Message = GetMessage(false)
        }
        : new AuthorityValidationResult { PassOrFail = true };
    }

    protected override string GetValidatorPassMessage()
    {
      return string.Empty;
    }

    /// <summary>
    /// Uses the element name and service result from the latest ValidateItem call, with a blank
    /// line between the formatted heading and the service's own message.
    /// </summary>
    protected override string GetValidatorFailMessage()
    {
      return string.Format(
               Properties.Resources.ParagraphValidatorFailMessage, _elementName) +
             System.Environment.NewLine +
             System.Environment.NewLine +
             _validationResult.GetValidationMessage();
    }

    private IEnumerable<AnnotationMarkerBase> GetTagAnnotationPair(IRatDocument document, IXbrlTag tag)
    {
      // Returns the markers whose TagIdRef equals the tag's AnchorRef. The cast back succeeds
      // because every candidate came from the AnnotationMarkerBase sequence.
      return GetTagAnchorPresenterPair(GetAllAnnotationMarkers(document), tag.AnchorRef).Cast<AnnotationMarkerBase>();
    }
    private IEnumerable<IAnchorPresenter> GetTagAnchorPresenterPair(
    IEnumerable<AnnotationMarkerBase> annotationMarkers,
    string tagId)
    {
      return annotationMarkers.OfType<IAnchorPresenter>().Where(a => a.TagIdRef == tagId);
    }

    private IEnumerable<AnnotationMarkerBase> GetAllAnnotationMarkers(IRatDocument document)
    {
      return document.CurrentSegment.Content.GetAnnotationMarkersOfType<AnnotationMarkerBase>();
    }

  }
}

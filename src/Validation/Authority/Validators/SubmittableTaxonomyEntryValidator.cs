/*
 * Checks that every taxonomy the document references is among the authority's accepted taxonomy
 * items, and that an entry marked incompatible is not combined with other taxonomies. ValidateImpl
 * yields a single result. While it runs, it sets the mode flag and the name list that
 * GetValidatorFailMessage formats into either the ordinary fail message or the
 * incompatible-entries fail message.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Common.Extensions;
using Data;
using Data.Interfaces;
using Services.Contracts.Validation;
using Validation.Authority.Rules;

namespace Validation.Authority.Validators
{
  internal sealed class SubmittableTaxonomyEntryValidator : AuthorityValidatorBase
  {
    private bool _entriesCompatibleMode;
    /// <summary>
    /// Group names of all accepted items by default; replaced by the plain names of matched items
    /// when an incompatible entry causes the failure.
    /// </summary>
    private string _taxonomyNamesList = string.Empty;

    public SubmittableTaxonomyEntryValidator(IAuthorityValidationRule rule, IValidationService validationService)
      : base(rule, validationService)
    {

    }

    protected override IEnumerable<AuthorityValidationResult> ValidateImpl(
      IEnumerable<object> dataSet, IRatDocument document)
    {
      var taxonomyItems = dataSet.Cast<TaxonomyValidationItem>().ToList();
      var taxonomyIdList = taxonomyItems.Select(t => t.TaxonomyId).ToList();
      // Ids are distinct, so a taxonomy referenced twice counts once toward the more-than-one
      // check.
      var referencedTaxonomyIdList = document.TaxonomyReferences
        .GetAllTaxonomies()
        .Select(refTaxonomy => refTaxonomy.UniqueId)
        .Distinct()
        .ToList();

      // Starts true, so a document with no taxonomy references passes.
      var allReferencedTaxonomyIded = true;
      var validatedTaxonomyItems = new List<TaxonomyValidationItem>();

      _entriesCompatibleMode = true;
      _taxonomyNamesList = GetTaxonomyNamesList(taxonomyItems);

      foreach (var referencedTaxonomyId in referencedTaxonomyIdList)
      {
        var correspondingItem = taxonomyItems.FirstOrDefault(t => t.TaxonomyId == referencedTaxonomyId);
        // Any referenced id missing from the accepted items fails the whole check.
        allReferencedTaxonomyIded &= taxonomyIdList.Contains(referencedTaxonomyId);
        if (correspondingItem != null)
        {
          validatedTaxonomyItems.Add(correspondingItem);
        }
        // An item that is not EntriesCompatible fails only when other taxonomies are also
        // referenced. Referencing only incompatible taxonomy C passes, but referencing A and C
        // fails and switches to the incompatible message.
        if (correspondingItem != null &&
            !correspondingItem.EntriesCompatible &&
            referencedTaxonomyIdList.Count > 1)
        {
          allReferencedTaxonomyIded = false;
          _entriesCompatibleMode = false;
        }
      }

      if(!_entriesCompatibleMode)
      {
        // Lists the TaxonomyName of each matched item, for example A and C, instead of the group
        // name of every accepted item.
        _taxonomyNamesList = GetTaxonomyNamesList(validatedTaxonomyItems, false);
      }

      return new AuthorityValidationResult
      {
        Category = Rule.Category,
        PassOrFail = allReferencedTaxonomyIded,
        Message = GetMessage(allReferencedTaxonomyIded)
      }.Yield();
    }

    /// <summary>
    /// Joins distinct names with line breaks and no trailing break. Names X, Y, X give "X", a
    /// newline, then "Y"; an empty input gives an empty string.
    /// </summary>
    private string GetTaxonomyNamesList(IEnumerable<TaxonomyValidationItem> taxonomyItems, bool useGroupNames = true)
    {
      var taxonomyNamesList = new StringBuilder();
      List<string> taxonomyNames;
      if (!useGroupNames)
      {
        taxonomyNames = taxonomyItems.Select(item => item.TaxonomyName).Distinct().ToList();
      }
      else
      {
        taxonomyNames = taxonomyItems.Select(item => item.TaxonomyGroupName).Distinct().ToList();
      }
      var numItems = taxonomyNames.Count;

      var count = 0;
      foreach (var taxonomyName in taxonomyNames)
      {
        count++;
        if (count == numItems)
        {
          taxonomyNamesList.Append(taxonomyName);
        }
        else
        {
          taxonomyNamesList.AppendLine(taxonomyName);
        }
      }

      return taxonomyNamesList.ToString();
    }

    protected override string GetValidatorPassMessage()
    {
      return Rule.PassMessage;
    }

    protected override string GetValidatorFailMessage()
    {
      if (!_entriesCompatibleMode)
      {
        return string.Format(Properties.Resources.TaxonomyEntryValidatorEntriesCompatibleFailMessage, _taxonomyNamesList);
      }

      return string.Format(Properties.Resources.TaxonomyEntryValidatorFailMessage, _taxonomyNamesList);
    }
  }
}

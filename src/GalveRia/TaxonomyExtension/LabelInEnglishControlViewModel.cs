/*
 * Holds the English label typed for a taxonomy extension element and derives the element name from
 * it with the extension prefix. Setting LabelInEnglish stores the value and revalidates it.
 * Validation uses a LabelInEnglishControlValidator built once in the constructor around the
 * caller's uniqueness function, and GetValidator returns that validator. ShouldValidate switches
 * both of its rules on or off.
 */
using System;
using FluentValidation;
using Common.Helpers;
using Common.ViewModelInfrastructure;
using Data;

namespace GalveRia.TaxonomyExtension
{
  internal sealed class LabelInEnglishControlViewModel : ValidatableViewModel
  {
    private readonly string _extensionPrefix;

    private readonly ApplicationTaxonomy _taxonomy;

    private readonly LabelInEnglishControlValidator _labelInEnglishControlValidator;
    
    private string _labelInEnglish;

    /// <summary>
    /// Starts true, so the label is checked from the first edit until a caller turns validation
    /// off.
    /// </summary>
    private bool _shouldValidate = true;

    public LabelInEnglishControlViewModel(
      string extensionPrefix,
      ApplicationTaxonomy taxonomy,
      Func<LabelInEnglishControlViewModel, string, bool> beUniqueName)
    {
      _extensionPrefix = extensionPrefix;
      _taxonomy = taxonomy;
      // Built once, so the uniqueness function passed in stays fixed for the view model's
      // lifetime.
      _labelInEnglishControlValidator = new LabelInEnglishControlValidator(beUniqueName);
    }

    #region Properties

    public bool IsNonDefaultLanguageSelected
    {
      // The English label is needed only when the taxonomy language is not "en".
      get { return _taxonomy.Language != "en"; }
    }

    public string LabelInEnglish
    {
      get { return _labelInEnglish; }
      set { SetAndValidateValue(ref _labelInEnglish, value); }
    }

    public string Name
    {
      // The name is always built with the "en" language code, whatever language the taxonomy uses.
      get { return TaxonomyElementNameHelper.CreateNameFromLabel(LabelInEnglish, _extensionPrefix, "en"); }
    }

    public bool ShouldValidate
    {
      get { return _shouldValidate; }
      set { SetValue(ref _shouldValidate, value); }
    }

    #endregion

    #region Methods

    protected override IValidator GetValidator()
    {
      return _labelInEnglishControlValidator;
    }

    #endregion
  }
}

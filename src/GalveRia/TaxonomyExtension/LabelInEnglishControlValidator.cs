/*
 * Validates the English label of a LabelInEnglishControlViewModel. Every letter in the label must
 * be A–Z or a–z, and the label must also pass a uniqueness check supplied by the caller. Both
 * rules apply only while the view model's ShouldValidate is true.
 */
using FluentValidation;
using Common.Extensions;
using Common.ViewModelInfrastructure;
using GalveRia.Properties;
using System;
using System.Linq;
using System.Text.RegularExpressions;

namespace GalveRia.TaxonomyExtension
{
  internal sealed class LabelInEnglishControlValidator : AbstractValidator<LabelInEnglishControlViewModel>
  {
    #region Static Fields and Constants

    private static readonly Regex EnglishLettersRegex = new Regex("^[A-Za-z]+$", RegexOptions.Compiled);

    #endregion

    #region Constructors and Destructors

    public LabelInEnglishControlValidator(Func<LabelInEnglishControlViewModel, string, bool> beUniqueName)
    {
      // Each Must has its own message, and the trailing When condition covers both rules in the
      // chain, so switching ShouldValidate off silences the letter check and the uniqueness check
      // together.
      RuleFor(vm => vm.LabelInEnglish)
        .Must(ContainOnlyEnglishLetters)
        .WithMessage(Resources.LabelInEnglishValidatorNonEnglishLettersErrorMessage)
        .Must(beUniqueName)
        .WithMessage(Resources.LabelInEnglishValidatorNonUniqueNameErrorMessage)
        .When(vm => vm.ShouldValidate);
    }

    private static bool ContainOnlyEnglishLetters(string label)
    {
      // Only letters are checked, so digits, spaces and punctuation pass: "Net sales 2" passes and
      // "Umsätze" fails. Null or empty is allowed.
      return string.IsNullOrEmpty(label) || EnglishLettersRegex.IsMatch(
                   label.Where(char.IsLetter).ConvertToString());
    }

    #endregion
  }
}

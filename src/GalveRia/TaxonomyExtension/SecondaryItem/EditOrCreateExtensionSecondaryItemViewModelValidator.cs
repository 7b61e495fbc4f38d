/*
 * Validates the dialog's Label: it must be non-empty, contain at least one letter, and yield a
 * Name that no existing domain label already produces.
 */
using FluentValidation;
using Common.Helpers;
using GalveRia.Properties;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GalveRia.TaxonomyExtension.SecondaryItem
{
  internal sealed class EditOrCreateExtensionSecondaryItemViewModelValidator : AbstractValidator<EditOrCreateExtensionSecondaryItemViewModel>
  {
    private readonly ISet<string> _domainNames;

    public EditOrCreateExtensionSecondaryItemViewModelValidator(ISet<string> domainLabels, string extensionPrefix, string languageCode)
    {
      // Existing labels are turned into names once, the same way the view model derives Name, and
      // later compared ignoring case.
      _domainNames = domainLabels.Select(l => TaxonomyElementNameHelper.CreateNameFromLabel(l, extensionPrefix, languageCode))
        .ToHashSet(StringComparer.OrdinalIgnoreCase);

      RuleFor(vm => vm.Label)
        .NotEmpty()
        .WithMessage(Resources.EditOrCreateExtensionSecondaryItemViewModelValidatorEmptyLabelErrorMessage)
        .Must(MakeSense)
        .WithMessage(Resources.EditOrCreateExtensionSecondaryItemViewModelValidatorUninformativeLabelErrorMessage)
        .Must(BeUnique)
        .WithMessage(Resources.EditOrCreateExtensionSecondaryItemViewModelValidatorNonUniqueLabelErrorMessage);
    }

    private static bool MakeSense(string label)
    {
      // For example, "12 %" fails, while "Q1" passes.
      return !string.IsNullOrWhiteSpace(label) && label.Count(char.IsLetter) >= 1;
    }

    private bool BeUnique(EditOrCreateExtensionSecondaryItemViewModel vm, string label)
    {
      // Checks vm.Name rather than the label itself, so it relies on the Label setter having
      // already regenerated Name.
      return !string.IsNullOrWhiteSpace(label) && !_domainNames.Contains(vm.Name);
    }
  }
}

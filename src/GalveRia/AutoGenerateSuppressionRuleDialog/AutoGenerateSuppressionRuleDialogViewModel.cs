/*
 * Holds the rule name typed into the auto-generate suppression rule dialog and validates it
 * against the rule names already listed in the custom validation view. The existing names are read
 * once, in the constructor, so every validator that GetValidator builds checks against that
 * snapshot. The starting name comes from the interaction parameters passed when the dialog is
 * requested.
 */
using System.Collections.Generic;
using System.Linq;

using FluentValidation;

using MoreLinq;

using Common.Interaction;
using GalveRia.CustomValidation;

namespace GalveRia.AutoGenerateSuppressionRuleDialog;

internal sealed class AutoGenerateSuppressionRuleDialogViewModel : ConfirmationDialogViewModelBase, IInteractionAware
{
    private string _name;
    private readonly ISet<string> _existingRuleNames;

    public AutoGenerateSuppressionRuleDialogViewModel(CustomValidationViewModel customValidationViewModel)
    {
        // Duplicate names collapse into one entry, and lookups are case-sensitive because
        // ToHashSet uses the default string comparer.
        _existingRuleNames = Enumerable.ToHashSet(customValidationViewModel.CustomValidationRows.Select(r => r.RuleData.Name));
    }

    public string Name
    {
        get => _name;
        set => SetAndValidateValue(ref _name, value);
    }

    public void OnInteractionRequested(IInteractionParams interactionParams)
    {
        var dialogParams = interactionParams as AutoGenerateSuppressionRuleDialogInteractionParams;
        // Parameters of any other type, or null, set Name to null.
        Name = dialogParams?.RuleName;
    }

    protected override IValidator GetValidator()
    {
        return new AutoGenerateSuppressionRuleDialogViewModelValidator(_existingRuleNames);
    }
}

/*
 * Checks the dialog's rule name in two steps: it must not be empty, and it must not already be an
 * existing rule name. StopOnFirstFailure means an empty name reports only the not-empty message,
 * and the uniqueness check never runs for it.
 */
using System.Collections.Generic;

using FluentValidation;

namespace GalveRia.AutoGenerateSuppressionRuleDialog;

internal sealed class AutoGenerateSuppressionRuleDialogViewModelValidator :
    AbstractValidator<AutoGenerateSuppressionRuleDialogViewModel>
{
    private readonly ISet<string> _existingRuleNames;

    public AutoGenerateSuppressionRuleDialogViewModelValidator(ISet<string> existingRuleNames)
    {
        _existingRuleNames = existingRuleNames;

        RuleFor(vm => vm.Name)
            .Cascade(CascadeMode.StopOnFirstFailure)
            .NotEmpty().WithMessage(Properties.Resources.AutoGenerateSuppressionRuleNameMustBeNotEmptyErrorMessage)
            .Must(BeUniqueRuleName)
            .WithMessage(Properties.Resources.AutoGenerateSuppressionRuleNameMustBeUniqueErrorMessage);
    }

    /// <summary>
    /// Also rejects whitespace-only text. The lookup uses the set's own comparer, so with the view
    /// model's set "Rule1" and "rule1" count as different names.
    /// </summary>
    private bool BeUniqueRuleName(string name)
    {
        return !string.IsNullOrWhiteSpace(name) && !_existingRuleNames.Contains(name);
    }
}

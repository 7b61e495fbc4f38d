/*
 * Checks a manual parameter's Value against the regex and error message supplied by its own Core,
 * so each parameter carries its own rule.
 */
using FluentValidation;

namespace GalveRia.EnterExportedFileNameParamsDialog
{
    internal sealed class ManualParameterViewModelValidator : AbstractValidator<ManualParameterViewModel>
    {
        public ManualParameterViewModelValidator()
        {
            RuleFor(vm => vm.Value)
                .Matches(vm => vm.Core.Pattern)
                .WithMessage(vm => vm.Core.ErrorMessage);
        }
    }
}

/*
 * Declares one FluentValidation rule: the view model is invalid unless AreParametersValid is true,
 * meaning no parameter view model has errors.
 */
using FluentValidation;
using FluentValidation.Validators;

namespace GalveRia.EnterExportedFileNameParamsDialog
{
    /// <summary>
    /// Performs validation of the <see cref="EnterExportedFileNameParamsViewModel"/>.
    /// </summary>
    internal sealed class EnterExportedFileNameParamsViewModelValidator : AbstractValidator<EnterExportedFileNameParamsViewModel>
    {
        // Construction.
        public EnterExportedFileNameParamsViewModelValidator()
        {
            RuleFor(vm => vm.AreParametersValid)
                .Equal(true);
        }
    }
}

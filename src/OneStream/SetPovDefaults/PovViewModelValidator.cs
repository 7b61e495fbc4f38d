/*
 * Rejects a PovViewModel with no selected member and puts the dimension's label into the error
 * message.
 */
using DataAdaptors.Common.Properties;
using FluentValidation;

namespace OneStream.SetPovDefaults
{
    public sealed class PovViewModelValidator : AbstractValidator<PovViewModel>
    {
        public PovViewModelValidator()
        {
            RuleFor(vm => vm.SelectedMember).NotNull()
                .WithMessage(vm => string.Format(Resources.SetPovEmptyMemberError, vm.Label));
        }
    }
}

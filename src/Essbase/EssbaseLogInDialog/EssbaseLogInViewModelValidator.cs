/*
 * Validates the Essbase log-in form: a user name is required, and a password is required and
 * capped at PasswordLengthLimit characters.
 */
namespace Essbase.EssbaseLogInDialog
{
    using FluentValidation;

    internal sealed class EssbaseLogInViewModelValidator : AbstractValidator<EssbaseLogInViewModel>
    {
        private const int PasswordLengthLimit = 100;

        public EssbaseLogInViewModelValidator()
        {
            RuleFor(vm => vm.UserName)
                .NotEmpty().WithMessage(Properties.Resources.EssbaseLogInUserNameNotEmpty);

            RuleFor(vm => vm.Password)
                .NotEmpty().WithMessage(Properties.Resources.EssbaseLogInPasswordNotEmpty)
                .Must(p => p == null || p.Length <= PasswordLengthLimit).WithMessage(Properties.Resources.EssbaselogInPasswordTooLong);
        }
    }
}

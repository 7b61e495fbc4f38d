/*
 * Holds the log-in dialog's rules: the user name and password must be non-blank only while typed
 * credentials are in use. The connection's binding must be valid, which is checked through
 * HasValidBinding rather than through the Binding text.
 */
using FluentValidation;
using DataAdaptors.Common.Properties;

namespace OneStream.LogIn
{
    internal sealed class LogInViewModelValidator : AbstractValidator<LogInViewModel>
    {
        public LogInViewModelValidator()
        {
            RuleFor(vm => vm.UserName)
                .Must((vm, x) => !vm.UseUserNameAndPassword || !string.IsNullOrWhiteSpace(x))
                .WithMessage(Resources.LogInNoUserNameError);

            RuleFor(vm => vm.Password)
                .Must((vm, x) => !vm.UseUserNameAndPassword || !string.IsNullOrWhiteSpace(x))
                .WithMessage(Resources.LogInNoPasswordError);

            RuleFor(vm => vm.Binding)
                .Must((vm, x) => vm.HasValidBinding)
                .WithMessage(Properties.Resources.BindingNotFoundError);
        }
    }
}

/*
 * Validates the SQL log-in view model: the login and the password must each be non-blank unless
 * the selected authentication method is Windows, and each rule reports its own resource message.
 */
using FluentValidation;
using Sql.Models;
using Resources = Sql.Properties.Resources;

namespace Sql.ViewModels
{
    internal sealed class SqlLogInViewModelValidator : AbstractValidator<SqlLogInViewModel>
    {
        public SqlLogInViewModelValidator()
        {
            RuleFor(vm => vm.Login)
                .Must(BeNotEmptyForNonWindowsAuthentication)
                .WithMessage(Resources.SqlLogInDialogLoginValidationError);

            RuleFor(vm => vm.Password)
                .Must(BeNotEmptyForNonWindowsAuthentication)
                .WithMessage(Resources.SqlLogInDialogPasswordValidationError);
        }

        /// <summary>
        /// Shared by both rules; under Windows authentication any value passes, including null or
        /// whitespace.
        /// </summary>
        private static bool BeNotEmptyForNonWindowsAuthentication(SqlLogInViewModel vm, string value)
            => vm.SelectedAuthenticationMode.AuthenticationMethod == AuthenticationMethod.Windows ||
                !string.IsNullOrWhiteSpace(value);
    }
}

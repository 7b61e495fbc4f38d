/*
 * Validation rules for the login view model: each credential must be non-empty and must not
 * coincide with a just-failed connection attempt.
 */
using FluentValidation;

namespace NetSuite.NetSuiteLogIn
{
    public class NetSuiteLogInViewModelValidator : AbstractValidator<NetSuiteLogInViewModel>
    {
        public NetSuiteLogInViewModelValidator()
        {
            RuleFor(vm => vm.UserName)
                .NotEmpty().WithMessage("User name should be not empty.")
                .Must(CauseNoConnectionError).WithMessage(GetConnectionError);
            RuleFor(vm => vm.Password)
                .NotEmpty().WithMessage("Password should be not empty.")
                .Must(CauseNoConnectionError).WithMessage(GetConnectionError);
        }

        /// <summary>
        /// Passes when no attempt has just happened or when it succeeded. For example,
        /// JustTriedConnecting true with IsConnectionValid false fails both rules and shows
        /// LastOpenConnectionError, or "Unknown error" when that is null.
        /// </summary>
        private static bool CauseNoConnectionError(NetSuiteLogInViewModel vm, object _) =>
            !vm.JustTriedConnecting || vm.IsConnectionValid;

        private static string GetConnectionError(NetSuiteLogInViewModel vm) =>
            (vm.Connection.LastOpenConnectionError ?? "Unknown error");
    }
}

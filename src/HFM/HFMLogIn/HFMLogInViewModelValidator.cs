/*
 * Checks the login view model's user name and password. Each must be non-empty, and after a failed
 * connect attempt both fields show the connection's last open error. Changing JustTriedConnecting
 * re-runs this validation.
 */
namespace HFM.HFMLogIn {
    using EnsureThat;

    using FluentValidation;
    using FluentValidation.Results;

    /// <summary>
    /// Validator class of <see cref="HFMLogInViewModel"/>.
    /// </summary>
    public class HfmLogInViewModelValidator : AbstractValidator<HFMLogInViewModel> {
        /// <summary>
        /// Initializes a new instance of the <see cref="HfmLogInViewModelValidator" /> class.
        /// </summary>
        public HfmLogInViewModelValidator() {
            this.RuleFor(vm => vm.UserName)
                .NotEmpty()
                .WithMessage("User name should be not empty.")
                .Must(CauseNoConnectionError)
                .WithMessage(GetConnectionError);
            this.RuleFor(vm => vm.Password)
                .NotEmpty()
                .WithMessage("Password should be not empty.")
                .Must(CauseNoConnectionError)
                .WithMessage(GetConnectionError);
        }

        /// <summary>
        /// Passes unless the last connect attempt failed. Editing the user name or password clears
        /// JustTriedConnecting, which removes the error.
        /// </summary>
        private static bool CauseNoConnectionError(HFMLogInViewModel vm, object property) {
            return !vm.JustTriedConnecting || vm.IsConnectionValid;
        }

        private static string GetConnectionError(HFMLogInViewModel vm) {
            // Shows "Unknown error" when the connection recorded no error message.
            return vm.Connection.LastOpenConnectionError ?? "Unknown error";
        }
    }
}

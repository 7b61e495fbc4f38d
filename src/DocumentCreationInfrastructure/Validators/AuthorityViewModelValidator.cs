/*
 * Validation rules that AuthoritySelectionViewModel returns from GetValidator: the selected
 * jurisdiction and the selected authority must both be non-null, and each check fails with its own
 * resource message.
 */
using Data;
using DocumentCreationInfrastructure.ViewModels;
using DocumentCreationInfrastructure.Properties;
using FluentValidation;

namespace DocumentCreationInfrastructure.Validators
{
    public sealed class AuthorityViewModelValidator : AbstractValidator<AuthoritySelectionViewModel>
    {
        public AuthorityViewModelValidator()
        {
            RuleFor(vm => vm.SelectedJurisdiction)
                .NotNull().WithMessage(Resources.JurisdictionErrorMessage);

            RuleFor(vm => vm.SelectedAuthority)
                .NotNull().WithMessage(Resources.AuthorityErrorMessage);
        }
    }
}

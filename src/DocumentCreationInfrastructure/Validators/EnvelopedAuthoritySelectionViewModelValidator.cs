/*
 * Applies the same two non-null checks, with the same resource messages, to anything implementing
 * the enveloped selection interface rather than to the concrete authority view model.
 */
using Data;
using DocumentCreationInfrastructure.ViewModels;
using DocumentCreationInfrastructure.Properties;
using FluentValidation;

namespace DocumentCreationInfrastructure.Validators
{
    public sealed class EnvelopedAuthoritySelectionViewModelValidator : AbstractValidator<IEnvelopedAuthoritySelectionViewModel>
    {
        public EnvelopedAuthoritySelectionViewModelValidator()
        {
            RuleFor(vm => vm.SelectedJurisdiction)
                .NotNull().WithMessage(Resources.JurisdictionErrorMessage);

            RuleFor(vm => vm.SelectedAuthority)
                .NotNull().WithMessage(Resources.AuthorityErrorMessage);
        }
    }
}

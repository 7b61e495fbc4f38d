/*
 * Validates a taxonomy extension URI in three ordered steps: non-empty, a URL, then its first
 * character after the protocol must be a letter.
 */
using System.Linq;
using Common.Helpers;
using FluentValidation;

namespace Dialogs.NewDocumentWizard.ViewModels.Validators
{
    public sealed class TaxonomyExtensionViewModelValidator : AbstractValidator<TaxonomyExtensionViewModelBase>
    {
        public TaxonomyExtensionViewModelValidator()
        {
            RuleFor(vm => vm.TaxonomyExtensionUri)
                .Cascade(CascadeMode.StopOnFirstFailure)
                .NotEmpty()
                .WithMessage(Properties.Resources.NewDocumentWizardViewEnterTaxonomyExtensionUrlErrorMessage)
                .Must(UriHelper.IsUrl)
                .WithMessage(Properties.Resources.NewDocumentWizardViewEnterValidUrlErrorMessage)
                .Must(StartWithLetter)
                .WithMessage(Properties.Resources.NewDocumentWizardViewEnterValidUrlErrorMessage);
        }

        /// <summary>
        /// FirstOrDefault returns '\0' when nothing is left after RemoveProtocol. That is not a
        /// letter, so the check fails rather than throwing.
        /// </summary>
        private static bool StartWithLetter(string uriValue)
        {
            return char.IsLetter(UriHelper.RemoveProtocol(uriValue).FirstOrDefault());
        }
    }
}

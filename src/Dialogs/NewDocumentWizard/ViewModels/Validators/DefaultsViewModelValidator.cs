/*
 * Validation rules for the defaults page: a currency, a destination scale and a source scale must
 * each be chosen (not null).
 */
using Dialogs.NewDocumentWizard.Properties;
using Dialogs.NewDocumentWizard.ViewModels.DefaultsPageViewModels;
using FluentValidation;

namespace Dialogs.NewDocumentWizard.ViewModels.Validators
{
    public class DefaultsViewModelValidator : AbstractValidator<DefaultsViewModelBase>
    {
        public DefaultsViewModelValidator()
        {
            RuleFor(vm => vm.SelectedCurrency).NotNull().WithMessage(Resources.NewDocumentWizardViewMonetaryUnitErrorMessage);
            // The error message is read from the view model each time validation runs, so it can
            // vary; the other two messages are fixed resource strings.
            RuleFor(vm => vm.SelectedDestinationScale).NotNull().WithMessage(vm => vm.ScaleErrorMessage);
            RuleFor(vm => vm.SelectedSourceScale).NotNull().WithMessage(Resources.NewDocumentWizardViewSourceDataScaleErrorMessage);
        }
    }
}

/*
 * Requires a taxonomy and an entry point to be selected on the taxonomy page. Each has its own
 * resource message when null.
 */
using Dialogs.NewDocumentWizard.ViewModels.ReportPageViewModels;
using FluentValidation;

namespace Dialogs.NewDocumentWizard.ViewModels.Validators
{
    public class TaxonomyEntryPointViewModelValidator : AbstractValidator<TaxonomyEntryPointViewModel>
    {
        public TaxonomyEntryPointViewModelValidator()
        {
            RuleFor(vm => vm.SelectedTaxonomy)
                .NotNull()
                .WithMessage(Properties.Resources.NewDocumentWizardViewTaxonomyErrorMessage);

            RuleFor(vm => vm.SelectedEntryPoint)
                .NotNull()
                .WithMessage(Properties.Resources.NewDocumentWizardViewEntryPointErrorMessage);
        }
    }
}

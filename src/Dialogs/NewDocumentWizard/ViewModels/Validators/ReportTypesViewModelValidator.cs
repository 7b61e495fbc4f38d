/*
 * Validates the report page. The selected document and the selected template must be valid, as
 * judged by the view model's own flags. When a template is loaded, its entry point must still
 * exist in the current taxonomy tree.
 */
using Common.Extensions;
using Common.Helpers;
using Dialogs.NewDocumentWizard.ViewModels.ReportPageViewModels;
using FluentValidation;

namespace Dialogs.NewDocumentWizard.ViewModels.Validators
{
    public class ReportTypesViewModelValidator : AbstractValidator<ReportTypesViewModel>
    { 
        public ReportTypesViewModelValidator()
        {
            RuleFor(vm => vm.SelectedDocumentPath)
                .Must((vm, path) => vm.IsSelectedDocumentValid)
                .WithMessage(Properties.Resources.NewDocumentWizardViewSelectedDocumentIsNotValidErrorMessage);

            RuleFor(vm => vm.SelectedTemplate)
                .Must((vm, path) => vm.IsSelectedTemplateValid)
                .WithMessage(Properties.Resources.NewDocumentWizardViewTemplateErrorMessage);

            // The taxonomy check runs only when Template is non-null, so ShouldUseActualTaxonomy
            // can read Template.AuthorSettings without a null check. It can add a second error to
            // SelectedTemplate.
            When(vm => vm.Template != null, () =>
            {
                 RuleFor(vm => vm.SelectedTemplate)
                    .Must((vm, c) => ShouldUseActualTaxonomy(vm))
                    .WithMessage(Properties.Resources.NewDocumentWizardViewTaxonomyNoLongerAvailableMessage);
            });
        }

        private static bool ShouldUseActualTaxonomy(ReportTypesViewModel viewModel)
        {
            // The template's EntryPointId is searched in TaxonomyRoot through MatchResult, with
            // true as the second argument. The template passes when
            // TryFindTaxonomySelectorItemById finds the id.
            return viewModel.Template.AuthorSettings.EntryPointId.MatchResult(epi => viewModel.TaxonomyRoot.TryFindTaxonomySelectorItemById(epi).HasValue, true);
        }
    }
}

/*
 * Checks the periods page. Both rules ignore the property value they are attached to and defer to
 * flags computed by the view model. Each flag's failure shows under its own property.
 */
using FluentValidation;

namespace Dialogs.NewDocumentWizard.ViewModels.Validators
{
    public class ReportPeriodsViewModelValidator : AbstractValidator<PeriodsPageViewModels.ReportPeriodsViewModel>
    {
        public ReportPeriodsViewModelValidator()
        {
            RuleFor(vm => vm.Periods)
                .Must((vm, c) => vm.ArePeriodDatesValid)
                .WithMessage(Properties.Resources.NewDocumentWizardViewEnterPeriodFromToDateErrorMessage);
            RuleFor(vm => vm.ComparativePeriodsCount)
                .Must((vm, count) => vm.IsComparativePeriodsCountValid)
                .WithMessage(Properties.Resources.NewDocumentWizardViewComparativePeriodsCountErrorMessage);
        }
    }
}

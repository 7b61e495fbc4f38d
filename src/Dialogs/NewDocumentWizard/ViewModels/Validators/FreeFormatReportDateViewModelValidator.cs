/*
 * Requires only that ReportDate be set. Unlike the fixed-format date validator, it applies no
 * month-end or taxonomy range checks.
 */
using FluentValidation;

namespace Dialogs.NewDocumentWizard.ViewModels.Validators
{
	public class FreeFormatReportDateViewModelValidator : AbstractValidator<PeriodsPageViewModels.ReportDateViewModelBase>
	{
		public FreeFormatReportDateViewModelValidator()
		{
			RuleFor(vm => vm.ReportDate)
				.NotNull()
				.WithMessage(Properties.Resources.NewDocumentWizardViewEnterReportDateErrorMessage);
		}

	}
}

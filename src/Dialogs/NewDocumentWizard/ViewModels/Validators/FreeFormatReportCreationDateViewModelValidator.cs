/*
 * Validates the free-format creation-date view model by passing its ReportDateContainer to the
 * free-format report date validator.
 */
using FluentValidation;

namespace Dialogs.NewDocumentWizard.ViewModels.Validators
{
	public class FreeFormatReportCreationDateViewModelValidator : AbstractValidator<PeriodsPageViewModels.FreeFormatReportCreationDateViewModel>
	{
		public FreeFormatReportCreationDateViewModelValidator()
		{
			RuleFor(vm => vm.ReportDateContainer).SetValidator(new FreeFormatReportDateViewModelValidator());
		}

	}
}

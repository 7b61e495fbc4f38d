/*
 * Validates the fixed-format creation-date view model by passing its ReportDateContainer to the
 * fixed-format report date validator, so all of that validator's date rules apply.
 */
using FluentValidation;

namespace Dialogs.NewDocumentWizard.ViewModels.Validators
{
	public class FixedFormatReportCreationDateViewModelValidator : AbstractValidator<PeriodsPageViewModels.FixedFormatReportCreationDateViewModel>
	{
		public FixedFormatReportCreationDateViewModelValidator()
		{
			RuleFor(vm => vm.ReportDateContainer).SetValidator(new FixedFormatReportDateViewModelValidator());
		}

	}
}

/*
 * Requires a report name. NotEmpty also rejects whitespace-only strings, and WithMessage attaches
 * the custom message to NotEmpty only, not NotNull.
 */
using Dialogs.NewDocumentWizard.ViewModels.ReportPageViewModels;
using FluentValidation;

namespace Dialogs.NewDocumentWizard.ViewModels.Validators
{
	public class ReportNameViewModelValidator : AbstractValidator<ReportNameViewModel>
	{
		public ReportNameViewModelValidator()
		{
			RuleFor(vm => vm.ReportName)
				.NotNull()
				.NotEmpty()
				.WithMessage(Properties.Resources.NewDocumentWizardViewEnterReportNameErrorMessage);
		}

	}
}

/*
 * Turns the container's ArePartsValid flag into a page-level validation error whenever it is
 * false.
 */
using FluentValidation;

namespace Dialogs.NewDocumentWizard.ViewModels.Validators
{
	public class PartsContainerViewModelValidator : AbstractValidator<PartsContainerViewModel>
	{
		public PartsContainerViewModelValidator()
		{
			RuleFor(vm => vm.ArePartsValid)
				.Equal(true)
				.WithMessage(Properties.Resources.NewDocumentWizardPageValidationErrorMessage);
		}
	}
}

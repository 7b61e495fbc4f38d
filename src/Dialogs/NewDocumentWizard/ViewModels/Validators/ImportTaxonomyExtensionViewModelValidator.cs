/*
 * Rejects an imported taxonomy extension whose loaded taxonomy identifier differs from the
 * identifier selected in the wizard.
 */
using System;
using Dialogs.NewDocumentWizard.ViewModels.ReportPageViewModels;
using FluentValidation;

namespace Dialogs.NewDocumentWizard.ViewModels.Validators
{
	public sealed class ImportTaxonomyExtensionViewModelValidator : AbstractValidator<ImportTaxonomyExtensionViewModel>
	{
		public ImportTaxonomyExtensionViewModelValidator()
		{
			RuleFor(vm => vm.SelectedDocumentPath)
				.Must(HasCorrectTaxonomyId)
				.WithMessage(Properties.Resources.NewDocumentWizardViewCannotImportTaxonomyExtensionErrorMessage);
		}

		/// <summary>
		/// An empty or whitespace path passes without comparing identifiers. Otherwise the result
		/// comes from Equals called on SelectedTaxonomyIdentifier.
		/// </summary>
		private static bool HasCorrectTaxonomyId(ImportTaxonomyExtensionViewModel vm, string selectedDocumentPath)
		{
			return string.IsNullOrWhiteSpace(selectedDocumentPath) || vm.SelectedTaxonomyIdentifier.Equals(vm.LoadedTaxonomyIdentifier);
		}
	}
}

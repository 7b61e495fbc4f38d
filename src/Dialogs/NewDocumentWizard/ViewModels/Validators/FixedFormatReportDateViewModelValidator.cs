/*
 * Checks a report date view model. The date must be present, the month-last-day flag must be set,
 * and the date must fall within whichever taxonomy start and end bounds exist. The three When
 * blocks cover different combinations of present bounds and cannot overlap, so each date gets at
 * most one range message. No range check runs when neither bound is set.
 */
using FluentValidation;

using System;

namespace Dialogs.NewDocumentWizard.ViewModels.Validators
{
	public class FixedFormatReportDateViewModelValidator : AbstractValidator<PeriodsPageViewModels.ReportDateViewModelBase>
	{
		public FixedFormatReportDateViewModelValidator()
		{
			RuleFor(vm => vm.ReportDate)
				.NotNull()
				.WithMessage(Properties.Resources.NewDocumentWizardViewEnterReportDateErrorMessage);

			// This rule ignores the date value and fails whenever IsMonthLastDaySelected is false.
			RuleFor(vm => vm.ReportDate)
				.Must((vm, reportDate) => vm.IsMonthLastDaySelected)
				.WithMessage(Properties.Resources.NewDocumentWizardViewEnterReferenceDateErrorMessage);

			// Only an end bound is set, so there is no lower limit and a date equal to the end
			// passes.
			When(vm => vm.ReportDate.HasValue && !vm.TaxonomyStartDate.HasValue && vm.TaxonomyEndDate.HasValue, () =>
			{
				RuleFor(vm => vm.ReportDate)
					.Must((vm, date) => date <= vm.TaxonomyEndDate)
					.WithMessage(x => String.Format(Properties.Resources.NewDocumentWizardViewTaxonomyDateInvalidEndDateMessage, x.TaxonomyEndDate?.ToShortDateString()));
			});

			When(vm => vm.ReportDate.HasValue && vm.TaxonomyStartDate.HasValue && !vm.TaxonomyEndDate.HasValue, () =>
			{
				RuleFor(vm => vm.ReportDate)
					.Must((vm, date) => date >= vm.TaxonomyStartDate)
					.WithMessage(x => String.Format(Properties.Resources.NewDocumentWizardViewTaxonomyDateInvalidStartDateMessage, x.TaxonomyStartDate?.ToShortDateString()));
			});

			// Both bounds are inclusive. For example, with start 1 and end 10, both 1 and 10 pass,
			// while 11 fails.
			When(vm => vm.ReportDate.HasValue && vm.TaxonomyStartDate.HasValue && vm.TaxonomyEndDate.HasValue, () =>
			{
				RuleFor(vm => vm.ReportDate)
					.Must((vm, date) => date >= vm.TaxonomyStartDate && date <= vm.TaxonomyEndDate)
					.WithMessage(x => String.Format(Properties.Resources.NewDocumentWizardViewTaxonomyDateInvalidStartAndEndDateMessage, x.TaxonomyStartDate?.ToShortDateString(), x.TaxonomyEndDate?.ToShortDateString()));
			});
		}

	}
}

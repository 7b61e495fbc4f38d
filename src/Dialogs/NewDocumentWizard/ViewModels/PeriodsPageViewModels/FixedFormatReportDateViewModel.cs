/*
 * Report date container for fixed-format reports. It selects by month, uses the fixed-format label
 * and validator, and moves a date that falls on the first of a month to that month's last day.
 */
using Dialogs.NewDocumentWizard.ViewModels.Validators;
using Dialogs.NewDocumentWizard.Properties;
using FluentValidation;
using Prism.Events;
using System;

namespace Dialogs.NewDocumentWizard.ViewModels.PeriodsPageViewModels
{
    public class FixedFormatReportDateViewModel : ReportDateViewModelBase
    {
        public FixedFormatReportDateViewModel(IEventAggregator eventAggregator) : base(eventAggregator)
        {
        }

        public override string ReportDateLabel => Resources.NewDocumentWizardViewReportDateFixedFormatLabelText;

        public override bool IsMonthDateSelectionMode => true;

        /// <summary>
        /// Null stays null, and any day other than the 1st is kept as it is. For example, 15 March
        /// is returned unchanged, 1 April becomes 30 April, and 1 February in a leap year becomes
        /// 29 February because DaysInMonth accounts for the year.
        /// </summary>
        protected override DateTime? UpdateReportDate(DateTime? selectedDate)
        {
            if (!selectedDate.HasValue)
            {
                return null;
            }
            if (selectedDate.Value.Day != 1)
            {
                return selectedDate;
            }
            return new DateTime(selectedDate.Value.Year, selectedDate.Value.Month, DateTime.DaysInMonth(selectedDate.Value.Year, selectedDate.Value.Month));
        }

        protected override IValidator GetValidator()
        {
            return new FixedFormatReportDateViewModelValidator();
        }
    }
}

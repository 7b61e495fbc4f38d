/*
 * Holds the report date, an optional report start date and the taxonomy date bounds, and
 * revalidates the related properties whenever one of them changes. Each setter ignores a value
 * equal to the stored one. Only ReportDate publishes a ReportDateChangedEvent, and only for a
 * non-null date, so other wizard view models can follow the chosen date. Derived classes supply
 * the label and selection mode, and they may replace a chosen date through UpdateReportDate before
 * it is stored.
 */
using System;
using Common.ViewModelInfrastructure;
using Dialogs.NewDocumentWizard.Events;
using EnsureThat;
using JetBrains.Annotations;
using Prism.Events;

namespace Dialogs.NewDocumentWizard.ViewModels.PeriodsPageViewModels
{
    public abstract class ReportDateViewModelBase : ValidatableViewModel
    {
        private readonly IEventAggregator _eventAggregator;
        private DateTime? _reportDate;
        private DateTime? _reportStartDate;
        private DateTime? _taxonomyStartDate;
        private DateTime? _taxonomyEndDate;

        public DateTime? ReportDate
        {
            get { return _reportDate; }
            set
            {
                // The incoming value is compared, not UpdateReportDate's result. A value that the
                // override would change is therefore still processed whenever it differs from the
                // stored date.
                if (value == _reportDate)
                {
                    return;
                }

                _reportDate = UpdateReportDate(value);
                OnPropertyChanged(nameof(ReportDate));
                ValidateAsync(nameof(ReportDate));
                // IsMonthLastDaySelected is derived from ReportDate, so it is announced and
                // revalidated together with it. ReportStartDate is revalidated as well, mirroring
                // its own setter, which revalidates ReportDate, so the pair's errors stay in step.
                OnPropertyChanged(nameof(IsMonthLastDaySelected));
                ValidateAsync(nameof(IsMonthLastDaySelected));
                ValidateAsync(nameof(ReportStartDate));
                // Clearing the date publishes nothing, so listeners keep the last non-null date
                // they received.
                if (_reportDate.HasValue)
                {
                    _eventAggregator.GetEvent<ReportDateChangedEvent>().Publish(_reportDate.Value);
                }
            }
        }

        public DateTime? ReportStartDate
        {
            get { return _reportStartDate; }
            set
            {
                if (value == _reportStartDate)
                {
                    return;
                }
                _reportStartDate = value;
                OnPropertyChanged(nameof(ReportStartDate));
                ValidateAsync(nameof(ReportStartDate));
                ValidateAsync(nameof(ReportDate));
            }
        }

        public DateTime? TaxonomyStartDate
        {
            get { return _taxonomyStartDate; }
            set
            {
                if (value == _taxonomyStartDate)
                {
                    return;
                }
                _taxonomyStartDate = value;
                // The taxonomy bounds raise no PropertyChanged of their own. They only trigger
                // revalidation of ReportDate.
                ValidateAsync(nameof(ReportDate));
            }
        }

        public DateTime? TaxonomyEndDate
        {
            get { return _taxonomyEndDate; }
            set
            {
                if (value == _taxonomyEndDate)
                {
                    return;
                }
                _taxonomyEndDate = value;
                ValidateAsync(nameof(ReportDate));
            }
        }

        /// <summary>
        /// Day 30 of April gives true because April has 30 days, and day 28 of February gives true
        /// only in a non-leap year. A null date gives false.
        /// </summary>
        public bool IsMonthLastDaySelected => ReportDate.HasValue && (ReportDate.Value.Day == DateTime.DaysInMonth(ReportDate.Value.Year, ReportDate.Value.Month));

        [NotNull]
        public string ReportFormatCulture { get; set; }

        protected ReportDateViewModelBase(
            IEventAggregator eventAggregator)
        {
             Ensure.That(eventAggregator, "eventAggregator").IsNotNull();

            _eventAggregator = eventAggregator;
        }

        public abstract string ReportDateLabel { get; }
        public abstract bool IsMonthDateSelectionMode { get; }

        [CanBeNull]
        protected virtual DateTime? UpdateReportDate([CanBeNull] DateTime? selectedDate)
        {
            return selectedDate;
        }
    }
}

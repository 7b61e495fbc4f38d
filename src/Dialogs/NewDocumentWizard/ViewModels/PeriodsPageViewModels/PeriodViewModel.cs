namespace Dialogs.NewDocumentWizard.ViewModels.PeriodsPageViewModels
{
    using System;
    using System.Diagnostics.CodeAnalysis;

    using Common.ViewModelInfrastructure;
    using EnsureThat;

    /// <summary>
    ///     Represents single period on period page.
    /// </summary>
    public class PeriodViewModel : ValidatableViewModel
    {
        /// <summary>
        /// Header and name only raise PropertyChanged; unlike the dates they never raise
        /// DatesChanged.
        /// </summary>
        private string _periodHeader;
        private string _periodName;

        /// <summary>
        /// Start and end dates are stored as given; nothing here checks that start precedes end, so
        /// listeners to DatesChanged must cope with any order.
        /// </summary>
        private DateTime _periodStartDate;
        private DateTime _periodEndDate;

        private bool _isStartDateEditable = true;
        private bool _isEndDateEditable = true;

        /// <summary>
        ///     Gets or sets period header (period end date) in text format e.g. <b>31.12.2016</b>, <b>As of the date of Incorporation</b> or most recent etc.
        /// </summary>
        /// <value>
        ///     The period header.
        /// </value>
        public string PeriodHeader
        {
            get
            {
                return _periodHeader;
            }

            set
            {
                // Skipping equal values keeps bindings from re-raising PropertyChanged when the
                // same text is written back.
                if (value == _periodHeader)
                {
                    return;
                }

                _periodHeader = value;

                OnPropertyChanged();
            }
        }

        /// <summary>
        ///     Gets or sets period name.
        /// </summary>
        /// <value>
        ///     The period name.
        /// </value>
        public string PeriodName
        {
            get
            {
                return _periodName;
            }

            set
            {
                if (value == _periodName)
                {
                    return;
                }

                _periodName = value;

                OnPropertyChanged();
            }
        }

        /// <summary>
        ///     Gets or sets period start date.
        /// </summary>
        /// <value>
        ///     The period start date.
        /// </value>
        public DateTime PeriodStartDate
        {
            get
            {
                return _periodStartDate;
            }

            set
            {
                // DateTime.Equals compares ticks only, so a value differing only in Kind counts as
                // unchanged and raises no events.
                if (value.Equals(_periodStartDate))
                {
                    return;
                }

                _periodStartDate = value;

                // PropertyChanged is raised before DatesChanged, so handlers of DatesChanged
                // already see the new value through bindings.
                OnPropertyChanged();

                // Raised only after an actual change; assigning the same date twice notifies
                // nobody.
                RaiseDatesChanged();
            }
        }

        /// <summary>
        ///     Gets or sets period end date.
        /// </summary>
        /// <value>
        ///     The period end date.
        /// </value>
        public DateTime PeriodEndDate
        {
            get
            {
                return _periodEndDate;
            }

            set
            {
                if (value.Equals(_periodEndDate))
                {
                    return;
                }

                _periodEndDate = value;

                // Same order as the start date: property notification first, then the shared
                // DatesChanged event.
                OnPropertyChanged();

                RaiseDatesChanged();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the period start date is editable.
        /// </summary>
        /// <value>
        /// <c>true</c> if the period start date is editable; otherwise, <c>false</c>.
        /// </value>
        public bool IsStartDateEditable
        {
            get
            {
                return _isStartDateEditable;
            }

            set
            {
                if (value.Equals(_isStartDateEditable))
                {
                    return;
                }

                _isStartDateEditable = value;

                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the period end date is editable.
        /// </summary>
        /// <value>
        /// <c>true</c> if the period end date is editable; otherwise, <c>false</c>.
        /// </value>
        public bool IsEndDateEditable
        {
            get
            {
                return _isEndDateEditable;
            }

            set
            {
                if (value.Equals(_isEndDateEditable))
                {
                    return;
                }

                _isEndDateEditable = value;

                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets the unique identifier of the period opening point in time.
        /// </summary>
        public string PeriodOpeningId { get; set; }

        /// <summary>
        /// Gets or sets the unique identifier of the period closing point in time.
        /// </summary>
        public string PeriodClosingId { get; set; }

        /// <summary>
        /// Gets or sets the unique identifier of the period duration.
        /// </summary>
        public string PeriodDurationId { get; set; }

        /// <summary>
        /// Notifies the listeners that period dates have been changed.
        /// </summary>
        public event EventHandler DatesChanged;

        /// <summary>
        /// The null-conditional invoke makes raising safe when no handler is attached, and it reads
        /// the delegate once.
        /// </summary>
        private void RaiseDatesChanged()
        {
            DatesChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}

/*
 * Drives the dialog for choosing a new reporting period. Initialise loads the existing periods and
 * the frequency from the enterprise service, fills the period-type and year lists, and preselects
 * the period that follows the latest existing one. Changing SelectedYear or SelectedPeriodType
 * rebuilds ReportingPeriodName as "year - type", and the IDataErrorInfo indexer checks that name
 * against the existing names, storing the outcome in _nameValid. That flag is what FormIsValid and
 * the OK command's can-execute read. Executing OK raises RequestClose with true for the hosting
 * window to act on.
 */
using Common.ViewModelInfrastructure;
using EnsureThat;
using Kent.Boogaart.HelperTrinity.Extensions;
using Data;
using GalveRia.Properties;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Input;
using Enterprise.ServiceData;
using Services;
using GalveRia.Commands.Contracts;
using GalveRia.Commands;

namespace GalveRia.ReportingPeriodDialog
{
    public class ReportingPeriodViewModel : ViewModel, IDataErrorInfo
    {
        #region Private Fields

        private readonly EnterpriseWindowsService _enterpriseService;
        /// <summary>
        /// Result of the latest ReportingPeriodName validation; it starts true in the constructor,
        /// so OK can execute before the name has ever been validated.
        /// </summary>
        private bool _nameValid;
        private IList<int> _years;
        private int _selectedYear;
        private IList<string> _periodTypes;
        private string _selectedPeriodType;
        private string _reportingPeriodName;
        /// <summary>
        /// Display names of periods already stored for the organisation and reporting type; the
        /// indexer compares against these to reject duplicates.
        /// </summary>
        private IList<string> _existingReportingPeriodNames;
        #endregion

        #region Events
        /// <summary>
        /// Raised by ExecuteOKCommand with Value true; the dialog window subscribes to it to set
        /// its result and close.
        /// </summary>
        public event EventHandler<RequestCloseEventArgs> RequestClose;
        #endregion

        #region Constructors
        public ReportingPeriodViewModel(EnterpriseWindowsService enterpriseService)
        {
            _enterpriseService = enterpriseService;
            _nameValid = true;
            // The collections start empty rather than null because Initialise appends to them with
            // Add instead of replacing them.
            _years = new List<int>();
            _periodTypes = new List<string>();
            _existingReportingPeriodNames = new List<string>();
            OKCommand = new DelegateCommand(ExecuteOKCommand, CanExecuteOKCommand);
        }
        #endregion

        #region Bindable Properties

        public IList<int> Years
        {
            get { return _years; }
            set
            {
                SetValue(ref _years, value, nameof(Years));
            }
        }
        public int SelectedYear
        {
            get { return _selectedYear; }
            set { SetValue(ref _selectedYear, value, nameof(SelectedYear)); }
        }

        public IList<string> PeriodTypes
        {
            get { return _periodTypes; }
            set
            {
                SetValue(ref _periodTypes, value, nameof(PeriodTypes));
            }
        }
        public string SelectedPeriodType
        {
            get => _selectedPeriodType;
            set { SetValue(ref _selectedPeriodType, value, nameof(SelectedPeriodType)); }
        }

        /// <summary>
        /// Derived from PeriodTypes, so no setter announces it; Initialise raises its change once
        /// the list is filled. It is false for frequencies that get no period types.
        /// </summary>
        public bool IsEnabledPeriodTypes => PeriodTypes != null && PeriodTypes.Count > 0;

        public string ReportingPeriodName
        {
            get => _reportingPeriodName;
            set { SetValue(ref _reportingPeriodName, value, nameof(ReportingPeriodName)); }
        }

        public IList<string> ExistingReportingPeriodNames
        {
            get { return _existingReportingPeriodNames; }
            set
            {
                SetValue(ref _existingReportingPeriodNames, value, nameof(ExistingReportingPeriodNames));
            }
        }

        public bool FormIsValid => _nameValid;

        #endregion

        #region Commands
        public ICommand OKCommand { get; set; }
        #endregion

        #region Methods

        /// <summary>
        /// Reads the flag the indexer last stored; nothing here re-runs validation.
        /// </summary>
        private bool CanExecuteOKCommand(object parameter)
        {
            return FormIsValid;
        }
        public void ExecuteOKCommand(object parameter)
        {
            RequestClose.Raise(this, new RequestCloseEventArgs { Value = true });
        }

        /// <summary>
        /// Expects a fresh instance and a single call: PeriodTypes and Years are appended to, not
        /// cleared, so a second call would add their values again.
        /// </summary>
        internal void Initialise(string organisationId, string reportignTypeId, string frequencyId, bool isFirstPeriod)
        {
            var allReportingPeriods = _enterpriseService.GetReportingPeriods(organisationId, reportignTypeId);

            // The duplicate check uses each period's ReportingPeriodName, while the next-period
            // calculation below reads PeriodName.
            ExistingReportingPeriodNames = allReportingPeriods.Select(p => p.ReportingPeriodName).ToList();

            // First throws InvalidOperationException when no frequency's Id, as a string, equals
            // frequencyId.
            var currentFreq = _enterpriseService.GetFrequencies().Where(freq => freq.Id.ToString() == frequencyId).First();

            int freqTypeValue = currentFreq.Value;

            AddValuesIntoPeriodCollection(freqTypeValue);

            // If we are creating the first period, 
            //     set year and period type from current year and frequency.
            if (isFirstPeriod)
            {
                // PeriodTypes holds M1, Q1 or YE first depending on the frequency, so a first
                // period starts there; with no types, null leaves the name as the bare year.
                SelectedPeriodType = PeriodTypes.Count > 0 ? PeriodTypes.First() : null;
                AddValuesIntoYearCollection(DateTime.Now.Year);
            }
            else
            {
                // Find the highest period and year for this frequency.
                var periodNames = allReportingPeriods.Select(rp => rp.PeriodName).ToList();

                int maxYear = GetMaxYear(periodNames);
                // Narrows to names containing the latest year as text, e.g. with 2022 and 2023
                // periods present only the 2023 names are searched for the highest month, quarter
                // or half.
                var yearReportingPeriodNames = periodNames.Where(rpName => rpName.Contains(maxYear.ToString())).ToList();

                var nextYearAndFrequency = GetHighestFrequencyReportingPeriod(yearReportingPeriodNames, freqTypeValue, maxYear);

                // Picks the type equal to the computed next type, or null when none matches, as
                // for CalendarStandard whose next type is empty and whose type list has no
                // entries.
                SelectedPeriodType = PeriodTypes.Count > 0 ? PeriodTypes.Where(val => val == nextYearAndFrequency[1]).ToList().DefaultIfEmpty(null).First() : null;
                AddValuesIntoYearCollection(int.Parse(nextYearAndFrequency[0]));
            }

            OnPropertyChanged("IsEnabledPeriodTypes");
        }

        // Return Year Frequency pair for annual, monthly, quarterly periods.
        // if freqTypeValue is Annually:
        //    if YE is there in reportingPeriodNames, then the next frequency is HY of the next year,
        //    if only HY is there it is YE, otherwise it is HY.
        private List<string> GetHighestFrequencyReportingPeriod(List<string> reportingPeriodNames, int freqTypeValue, int maxYear)
        {
            // Returns year and type for the period after the latest one among names that all
            // belong to maxYear. For example, quarterly names 2023 - Q1 and 2023 - Q3 give
            // maxQuarter 3 and the result 2023, Q4. After the last period of a year the result
            // rolls to maxYear + 1 and the first type. For an interval not handled below, both
            // entries stay empty.
            var result = new List<string> { string.Empty, string.Empty, };
            int nextYear = maxYear + 1;

            switch (freqTypeValue)
            {
                case (int)ReportingPeriodInterval.Monthly:
                    int maxMonth = 0;
                    // Checks run from M12 down because "- M1" is also a substring of "- M10", "-
                    // M11" and "- M12"; testing M1 first would misread those as month 1. The first
                    // match is the highest month present.
                    if (reportingPeriodNames.Any(name => name.Contains("- M12")))
                    {
                        maxMonth = 12;
                    }
                    else if (reportingPeriodNames.Any(name => name.Contains("- M11")))
                    {
                        maxMonth = 11;
                    }
                    else if (reportingPeriodNames.Any(name => name.Contains("- M10")))
                    {
                        maxMonth = 10;
                    }
                    else if (reportingPeriodNames.Any(name => name.Contains("- M9")))
                    {
                        maxMonth = 9;
                    }
                    else if (reportingPeriodNames.Any(name => name.Contains("- M8")))
                    {
                        maxMonth = 8;
                    }
                    else if (reportingPeriodNames.Any(name => name.Contains("- M7")))
                    {
                        maxMonth = 7;
                    }
                    else if (reportingPeriodNames.Any(name => name.Contains("- M6")))
                    {
                        maxMonth = 6;
                    }
                    else if (reportingPeriodNames.Any(name => name.Contains("- M5")))
                    {
                        maxMonth = 5;
                    }
                    else if (reportingPeriodNames.Any(name => name.Contains("- M4")))
                    {
                        maxMonth = 4;
                    }
                    else if (reportingPeriodNames.Any(name => name.Contains("- M3")))
                    {
                        maxMonth = 3;
                    }
                    else if (reportingPeriodNames.Any(name => name.Contains("- M2")))
                    {
                        maxMonth = 2;
                    }
                    else if (reportingPeriodNames.Any(name => name.Contains("- M1")))
                    {
                        maxMonth = 1;
                    }


                    // Example: names 2023 - M3 and 2023 - M7 give maxMonth 7 and the result 2023,
                    // M8.
                    switch (maxMonth)
                    {
                        case 0: // if M is not there(M1)
                            result[0] = maxYear.ToString();
                            result[1] = "M1";
                            break;
                        case 1: // if M1 is there (M2)
                            result[0] = maxYear.ToString();
                            result[1] = "M2";
                            break;
                        case 2: // if M2 is there (M3)
                            result[0] = maxYear.ToString();
                            result[1] = "M3";
                            break;
                        case 3: // if M3 is there (M4)
                            result[0] = maxYear.ToString();
                            result[1] = "M4";
                            break;
                        case 4: // if M4 is there (M5)
                            result[0] = maxYear.ToString();
                            result[1] = "M5";
                            break;
                        case 5: // if M5 is there (M6)
                            result[0] = maxYear.ToString();
                            result[1] = "M6";
                            break;
                        case 6: // if M6 is there (M7)
                            result[0] = maxYear.ToString();
                            result[1] = "M7";
                            break;
                        case 7: // if M7 is there (M8)
                            result[0] = maxYear.ToString();
                            result[1] = "M8";
                            break;
                        case 8: // if M8 is there (M9)
                            result[0] = maxYear.ToString();
                            result[1] = "M9";
                            break;
                        case 9: // if M9 is there (M10)
                            result[0] = maxYear.ToString();
                            result[1] = "M10";
                            break;
                        case 10: // if M10 is there (M11)
                            result[0] = maxYear.ToString();
                            result[1] = "M11";
                            break;
                        case 11: // if M11 is there (M12)
                            result[0] = maxYear.ToString();
                            result[1] = "M12";
                            break;
                        case 12: // if M12 is there (M1)
                            result[0] = nextYear.ToString();
                            result[1] = "M1";
                            break;
                    }
                    break;
                case (int)ReportingPeriodInterval.Quarterly:
                    int maxQuarter = 0;
                    // Highest quarter is tested first, so the first match is the latest quarter
                    // present.
                    if (reportingPeriodNames.Any(name => name.Contains("- Q4")))
                    {
                        maxQuarter = 4;
                    }
                    else if (reportingPeriodNames.Any(name => name.Contains("- Q3")))
                    {
                        maxQuarter = 3;
                    }
                    else if (reportingPeriodNames.Any(name => name.Contains("- Q2")))
                    {
                        maxQuarter = 2;
                    }
                    else if (reportingPeriodNames.Any(name => name.Contains("- Q1")))
                    {
                        maxQuarter = 1;
                    }

                    switch (maxQuarter)
                    {
                        case 0: // if Q is not there(Q1)
                            result[0] = maxYear.ToString();
                            result[1] = "Q1";
                            break;
                        case 1: // if Q1 is there (Q2)
                            result[0] = maxYear.ToString();
                            result[1] = "Q2";
                            break;
                        case 2: // if Q2 is there (Q3)
                            result[0] = maxYear.ToString();
                            result[1] = "Q3";
                            break;
                        case 3: // if Q3 is there (Q4)
                            result[0] = maxYear.ToString();
                            result[1] = "Q4";
                            break;
                        case 4: // if Q4 is there (Q1)
                            result[0] = nextYear.ToString();
                            result[1] = "Q1";
                            break;
                    }
                    break;
                case (int)ReportingPeriodInterval.Annually:
                    int maxAnnualy = 0;
                    // Only the highest rank counts, not which entries exist, so a year holding YE
                    // without HY still counts as finished.
                    if (reportingPeriodNames.Any(name => name.Contains("- YE")))
                    {
                        maxAnnualy = 2;
                    }
                    else if (reportingPeriodNames.Any(name => name.Contains("- HY")))
                    {
                        maxAnnualy = 1;
                    }

                    switch (maxAnnualy)
                    {
                        case 0: // if HY or YE are not there(HY)
                            result[0] = maxYear.ToString();
                            result[1] = "HY";
                            break;
                        case 1: // if HY is there, (YE)
                            result[0] = maxYear.ToString();
                            result[1] = "YE";
                            break;
                        case 2: // if YE is there, (HY)
                            result[0] = nextYear.ToString();
                            result[1] = "HY";
                            break;
                    }
                    break;
                // Only the year matters here; result[1] stays empty, so Initialise selects no
                // period type. From Initialise the list holds only names containing maxYear, so
                // any existing period gives maxYear + 1, while none gives maxYear, the current
                // year.
                case (int)ReportingPeriodInterval.CalendarStandard:
                    if (!reportingPeriodNames.Any(name => name.Contains(maxYear.ToString())))
                    {
                        result[0] = maxYear.ToString();
                    }
                    else
                    {
                        result[0] = nextYear.ToString();
                    }
                    break;
            }

            return result;
        }

        private int GetMaxYear(List<string> names)
        {
            // With no names the current year is the default, which is also the year offered when
            // nothing exists yet.
            int res = DateTime.Now.Year;
            var years = new List<int>();
            foreach (var item in names)
            {
                // Takes the text before the first hyphen as the year: "2023 - Q2" yields "2023 ",
                // which int.Parse accepts despite the trailing space, and a bare "2023" yields
                // itself. A first part that is not an integer makes int.Parse throw
                // FormatException.
                var arr = Regex.Split(item, "-", RegexOptions.IgnorePatternWhitespace);
                years.Add(int.Parse(arr[0]));
            }
            if (years.Count > 0)
            {
                res = years.Max();
            }
            return res;
        }

        private void AddValuesIntoPeriodCollection(int freqTypeValue)
        {
            // Fills types in display order; annual puts YE before HY, which is why YE is the
            // default for a first annual period. Other intervals such as CalendarStandard add
            // nothing, leaving the type list empty and disabled.
            switch (freqTypeValue)
            {
                case (int)ReportingPeriodInterval.Monthly:
                    PeriodTypes.Add("M1");
                    PeriodTypes.Add("M2");
                    PeriodTypes.Add("M3");
                    PeriodTypes.Add("M4");
                    PeriodTypes.Add("M5");
                    PeriodTypes.Add("M6");
                    PeriodTypes.Add("M7");
                    PeriodTypes.Add("M8");
                    PeriodTypes.Add("M9");
                    PeriodTypes.Add("M10");
                    PeriodTypes.Add("M11");
                    PeriodTypes.Add("M12");
                    break;
                case (int)ReportingPeriodInterval.Quarterly:
                    PeriodTypes.Add("Q1");
                    PeriodTypes.Add("Q2");
                    PeriodTypes.Add("Q3");
                    PeriodTypes.Add("Q4");
                    break;
                case (int)ReportingPeriodInterval.Annually:
                    PeriodTypes.Add("YE");
                    PeriodTypes.Add("HY");
                    break;
                    // do not add any values for any other frequency.
            }

            // The list is changed in place through Add, so its setter never runs and the change is
            // announced here.
            OnPropertyChanged("PeriodTypes");
        }
        private void AddValuesIntoYearCollection(int currentYear)
        {
            // Builds 21 consecutive years centred on currentYear, e.g. 2024 gives 2014 through
            // 2034.
            for (int i = currentYear - 10; i < currentYear; i++)
            {
                Years.Add(i);
            }

            Years.Add(currentYear);

            for (int i = currentYear + 1; i <= currentYear + 10; i++)
            {
                Years.Add(i);
            }
            OnPropertyChanged("Years");

            // Setting the year after the type lets the SelectedYear notification handled in
            // OnPropertyChanged rebuild ReportingPeriodName from both values.
            SelectedYear = currentYear;
        }

        public string GetReportingPeriodName()
        {
            // Produces the "year - type" form the period searches look for, e.g. 2024 and Q3 give
            // "2024 - Q3"; with no type, as for CalendarStandard, just "2024".
            if (!string.IsNullOrEmpty(SelectedPeriodType))
            {
                return $"{SelectedYear} - {SelectedPeriodType}";
            }
            return SelectedYear.ToString();
        }
        protected override void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            // Either selection feeds the name, so both rebuild it before the base call; assigning
            // ReportingPeriodName re-enters here with another property name and falls through to
            // the base call.
            if (e.PropertyName == nameof(SelectedYear))
            {
                ReportingPeriodName = GetReportingPeriodName();
            }

            else if (e.PropertyName == nameof(SelectedPeriodType))
            {
                ReportingPeriodName = GetReportingPeriodName();
            }

            base.OnPropertyChanged(e);
        }
        #endregion

        #region IDataErrorInfo Implementation

        public string Error
        {
            // Only per-property errors are reported; the object-level error is always null.
            get { return null; }
        }

        public string this[string propertyName]
        {
            get
            {
                string validationMessage = string.Empty;
                // Only ReportingPeriodName is validated; for other properties _nameValid keeps its
                // last value and an empty message is returned.
                if (propertyName == nameof(ReportingPeriodName))
                {
                    // Reset first so a name passing both checks re-enables OK after an earlier
                    // failure.
                    _nameValid = true;
                    if (string.IsNullOrEmpty(ReportingPeriodName))
                    {
                        validationMessage = Resources.ReportingPeriodViewModelPeriodNameCannotBeEmptyMessage;
                        _nameValid = false;
                    }
                    else if (ExistingReportingPeriodNames.Any(val => val.ToLower() == ReportingPeriodName.ToLower()))
                    {
                        validationMessage = Resources.ReportingPeriodViewModelPeriodNameAlreadyExistsMessage;
                        _nameValid = false;
                    }
                }
                // Raised on every lookup, including those for other properties, so bindings to
                // FormIsValid pick up the flag set above.
                OnPropertyChanged("FormIsValid");
                return validationMessage;
            }
        }
        #endregion
    }
}

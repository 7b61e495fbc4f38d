/*
 * A row of the dimension mapping grid for a single dimension. Initialise builds the row's list of
 * mapping options and picks a default one. The SelectedOption setter raises "SelectedOption" on
 * every set. It also raises a pseudo-property, "SelectedOptionChanged", when a different non-null
 * option is chosen. DimensionMappingViewModel listens for both names to recompute validity and to
 * close the grid's drop-down. OldDimensions and DimensionUniqueName must be set before Initialise
 * runs, because it enumerates the first and matches against the second.
 */
using System.Collections.Generic;
using Kent.Boogaart.HelperTrinity.Extensions;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;

namespace Services.DimensionMappingService
{
    [DebuggerDisplay("{DimensionName,nq}")]
    public class DimensionInfoRowViewModel : INotifyPropertyChanged
    {
        public string DimensionName { get; set; }
        public string DimensionUniqueName { get; set; }

        private IReadOnlyList<string> _oldDimensions;
        public IReadOnlyList<string> OldDimensions
        {
            get { return _oldDimensions; }
            set { _oldDimensions = value; }
        }
        private List<string> _newDimensions;
        public List<string> NewDimensions
        {
            get { return _newDimensions; }
            set { _newDimensions = value; }
        }
        private ObservableCollection<DimensionMappingInfo> _availableOptions;
        public ObservableCollection<DimensionMappingInfo> AvailableOptions
        {
            get { return _availableOptions; }
        }

        private DimensionMappingInfo _selectedOption;
        public DimensionMappingInfo SelectedOption
        {
            get { return _selectedOption; }
            set
            {
                // The flag is computed before the field is overwritten. Setting null, or setting
                // the same instance again, therefore raises only "SelectedOption" and not
                // "SelectedOptionChanged".
                bool raiseSelectedOptionChanged = value != null && !ReferenceEquals(_selectedOption, value);

                _selectedOption = value;
                PropertyChanged.Raise(this, new PropertyChangedEventArgs("SelectedOption"));
                if (raiseSelectedOptionChanged)
                {
                    // "SelectedOptionChanged" is not a real property.
                    // DimensionMappingViewModel.row_PropertyChanged turns it into CloseDropDown so
                    // the grid commits the edit.
                    PropertyChanged.Raise(this, new PropertyChangedEventArgs("SelectedOptionChanged"));
                }
            }
        }

        private bool _selectedOptionValid;
        public bool SelectedOptionValid
        {
            get { return _selectedOptionValid; }
            set
            {
                _selectedOptionValid = value;
                PropertyChanged.Raise(this, new PropertyChangedEventArgs("SelectedOptionValid"));
            }
        }

        public DimensionInfoRowViewModel()
        {
            _availableOptions = new ObservableCollection<DimensionMappingInfo>();
        }

        /// <summary>
        /// Options are appended in a fixed order: the placeholder, one option per old dimension,
        /// then either the None option or the Top option. Calling this twice appends a second set.
        /// For example, OldDimensions ["A","B"] with hasCustomDimensions false gives four options:
        /// placeholder, A, B, Top.
        /// </summary>
        internal void Initialise(bool hasCustomDimensions)
        {
            // The placeholder is the only option created with IsValidOption false, so it is what
            // the fallback selection below finds.
            AvailableOptions.Add(new DimensionMappingInfo
            {
                DisplayText = Properties.Resources.DimensionInfoRowViewModelSelectMemberOptionMessage,
                IsValidOption = false
            });

            foreach (string oldDim in OldDimensions)
            {
                string oldDimensionText = string.Format(Properties.Resources.DimensionInfoRowViewModelUsePreviuslyAssignedMembersMessage, oldDim);
                AvailableOptions.Add(new DimensionMappingInfo { DisplayText = oldDimensionText, AssociatedDimension = oldDim });
            }

            if (hasCustomDimensions)
            {
                AvailableOptions.Add(new DimensionMappingInfo { DisplayText = Properties.Resources.DimensionInfoRowViewModelNoneMemberOptionMessage, IsNoneMemberOption = true });
            }
            else
            {
                string topDimensionText = string.Format(Properties.Resources.DimensionInfoRowViewModelTopMemberOptionMessage, DimensionUniqueName);
                AvailableOptions.Add(new DimensionMappingInfo { DisplayText = topDimensionText, IsTopMemberOption = true });
            }

            PropertyChanged.Raise(this, new PropertyChangedEventArgs("AvailableOptions"));

            // prioritize previous selection

            DimensionMappingInfo defaultSelection = AvailableOptions.Where(op => op.AssociatedDimension == DimensionUniqueName).FirstOrDefault();
            if (defaultSelection != null)
            {
                SelectedOption = defaultSelection;
            }
            else
            {
                // With no matching old dimension, the first invalid option is chosen, which is the
                // placeholder. The OK button then stays disabled until the user picks something
                // else.
                SelectedOption = AvailableOptions.Where(dimInf => !dimInf.IsValidOption).FirstOrDefault();
            }

            PropertyChanged.Raise(this, new PropertyChangedEventArgs("SelectedOption"));
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}

/*
 * The dialog's view model. It owns the rows and, in Initialise, subscribes to each row's
 * PropertyChanged. Every selection change recomputes validity across all rows, and OK is enabled
 * only when every row is valid. On OK, any old dimensions that no row maps to anymore are listed
 * and the user must accept a warning. Both OK and Cancel close the dialog by raising RequestClose,
 * which DimensionMappingDialog turns into its DialogResult.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Data;
using Kent.Boogaart.HelperTrinity.Extensions;
using Unity;
using Services.Application.Contracts.MessageService;
using Common.ViewModelInfrastructure;

namespace Services.DimensionMappingService
{
    public class DimensionMappingViewModel : ViewModel
    {
        private readonly IMessageService _messageService;

        /// <summary>
        /// Value is true for OK and false for Cancel. The dialog uses it as its DialogResult.
        /// </summary>
        public event EventHandler<RequestCloseEventArgs> RequestClose;
        /// <summary>
        /// Relays a row's "SelectedOptionChanged" so DimensionMappingView can commit the grid edit.
        /// </summary>
        public event EventHandler<EventArgs> CloseDropDown;

        private bool _isACustomDimension;
        public bool IsACustomDimension
        {
            get { return _isACustomDimension; }
            set
            {
                if (value == _isACustomDimension) return;
                _isACustomDimension = value;
                OnPropertyChanged("IsACustomDimension");
            }
        }

        private string _infoText;
        public string InfoText
        {
            get
            {
                return _infoText;
            }
        }
        
        private ObservableCollection<DimensionInfoRowViewModel> _dimensionsInfo;
        public ObservableCollection<DimensionInfoRowViewModel> DimensionsInfo
        {
            get { return _dimensionsInfo; }
            set
            {
                // For collections, Equals compares references, so assigning the same instance
                // again raises nothing.
                if (Equals(value, _dimensionsInfo)) return;
                _dimensionsInfo = value;
                OnPropertyChanged("DimensionsInfo");
            }

        }

        public ICommand OKCommand { get; private set; }
        public ICommand CancelCommand { get; private set; }

        public DimensionMappingViewModel(IUnityContainer container)
        {
            _messageService = container.Resolve<IMessageService>();
            DimensionsInfo = new ObservableCollection<DimensionInfoRowViewModel>();

            OKCommand = new DelegateCommand(ExecuteOkCommand, CanExecuteOkCommand);
            CancelCommand = new DelegateCommand(ExecuteCancelCommand);
        }

        /// <summary>
        /// With no rows at all, OK is allowed.
        /// </summary>
        bool CanExecuteOkCommand(object parameter)
        {
            // only enable OK button if all current dimension rows are in a valid state
            if (DimensionsInfo.Any())
            {
                // A row passes only if it has an option, that option is not the placeholder, and
                // RefreshAssociatedDimensionValidity has not marked it as a duplicate.
                return DimensionsInfo.All(dim => dim.SelectedOption != null && dim.SelectedOption.IsValidOption && dim.SelectedOptionValid);
            }
            return true;
        }

        void ExecuteOkCommand(object parameter)
        {
            bool doOKAction = false;

            // For example, old dimensions ["A","B","C"] with rows choosing old A, Top (no
            // associated dimension, so the row's own name "X"), and old C give newSel
            // ["A","X","C"], so delList is "B".
            string delList = GetAllOldDeletedDimensions();
            if (!string.IsNullOrEmpty(delList))
            {
                // list these removed dimensions to the user, checking first that they are OK with this
                string msg = string.Format(Properties.Resources.DimensionMappingViewModelOldCustomDimensionsReplacementMessage, delList);
                // Any answer other than OK leaves the dialog open without raising RequestClose.
                if (_messageService.ShowWarningQuestion(msg) == MessageBoxResult.OK)
                {
                    doOKAction = true;
                }
            }
            else
            {
                doOKAction = true;
            }

            if (doOKAction)
            {
                RequestClose.Raise(this, new RequestCloseEventArgs { Value = true });
            }
        }

        private string GetAllOldDeletedDimensions()
        {
            string returnValue = string.Empty;

            if ((DimensionsInfo == null) || (!DimensionsInfo.Any()))
            {
                return string.Empty;
            }

            // check which Dimesions have been removed
            var newSel = DimensionsInfo.Select(di => di.SelectedOption.AssociatedDimension ?? di.DimensionUniqueName).ToList();
            // The first row's OldDimensions stands for the old set as a whole. The other rows'
            // lists are not consulted.
            var oldDims = DimensionsInfo[0].OldDimensions;

            // The names are joined with ", ". For example, the deleted list ["B","D"] becomes "B,
            // D".
            returnValue = GetDeletedDimensionsFromLists(oldDims, newSel).Aggregate(returnValue, (current, dim) => string.IsNullOrEmpty(current) ? dim : string.Format("{0}, {1}", current, dim));

            return returnValue;
        }

        private System.Collections.Generic.IEnumerable<string> GetDeletedDimensionsFromLists(System.Collections.Generic.IEnumerable<string> oldDims, System.Collections.Generic.ICollection<string> newSelectedDimensions)
        {
            return oldDims.Where(d => !newSelectedDimensions.Contains(d)).ToList();
        }

        public void ExecuteCancelCommand(object parameter)
        {
            RequestClose.Raise(this, new RequestCloseEventArgs { Value = false });
        }

        /// <summary>
        /// The info text is stored even when there are no rows. Each row is subscribed before its
        /// own Initialise runs, so the "SelectedOption" event raised while the default option is
        /// chosen already reaches row_PropertyChanged and sets the row's validity.
        /// </summary>
        internal void Initialise(string dimensionMappingInfo)
        {
            _infoText = dimensionMappingInfo;

            if (DimensionsInfo == null)
            {
                return;
            }

            // Iteration runs over a snapshot copy of the rows.
            foreach (DimensionInfoRowViewModel dimRow in DimensionsInfo.ToList())
            {
                dimRow.PropertyChanged += row_PropertyChanged;
                dimRow.Initialise(IsACustomDimension);
            }
        }

        void row_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            DimensionInfoRowViewModel dimRow = (DimensionInfoRowViewModel)sender;
            switch (e.PropertyName)
            {
                case "SelectedOption":
                    // The row's own validity is set first, then duplicates across all rows are
                    // re-evaluated, which may clear it again.
                    dimRow.SelectedOptionValid = dimRow.SelectedOption.IsValidOption;
                    RefreshAssociatedDimensionValidity();
                    break;

                case "SelectedOptionChanged":
                    CloseDropDown?.Invoke(this, new EventArgs());
                    break;
            }
        }

        /// <summary>
        /// Rows are grouped by the associated dimension of their option, leaving out rows on the
        /// Top option, which keep their earlier flag. Every row in a group of two or more becomes
        /// invalid. For example, two rows both on old "A" both turn invalid, and both become valid
        /// again once one of them moves. Options without an associated dimension, such as None or
        /// the placeholder, share the null group, so only one such row can be valid.
        /// </summary>
        private void RefreshAssociatedDimensionValidity()
        {
            var selOptions = from di in DimensionsInfo
                            where (di.SelectedOption?.IsTopMemberOption != true)
                            group di by di.SelectedOption?.AssociatedDimension into diG
                            select diG;

            foreach (var dimInfo in selOptions)
            {
                foreach (var di in dimInfo)
                {
                    di.SelectedOptionValid =(dimInfo.Count() == 1) && di.SelectedOption?.IsValidOption is true;
                }
            }
        }
    }
}

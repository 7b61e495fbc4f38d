using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Input;
using Kent.Boogaart.HelperTrinity.Extensions;
using Common.ViewModelInfrastructure;
using Common;
using Data;

namespace GalveRia.CreateSubtotalsDialog
{
    /// <summary>
    /// Holds the options for creating subtotals. Initialise copies the row and column index lists
    /// and enables each direction only when it has at least one index. It prefers columns over rows
    /// and picks first-object or last-object totals from the current document's IsDPMDocument flag.
    /// The OnPropertyChanged override keeps IsRow and IsColumn mutually exclusive. The OK command
    /// is always enabled and raises RequestClose with true.
    /// </summary>
    public class CreateSubtotalsViewModel : ViewModel
    {
        private readonly ApplicationMenuViewModel _avm;

        private List<int> _processableRowIndexes;
        private List<int> _processableColumnIndexes;

        private bool _isRow;
        private bool _isColumn;
        private bool _isEnabledRow;
        private bool _isEnabledColumn;
        private bool _isLastObjectTheTotal;
        private bool _isFirstObjectTheTotal;
        private bool _shouldIgnoreOtherSubtotal;


        public bool IsRow
        {
            get => _isRow;
            set => SetValue(ref _isRow, value, nameof(IsRow));
        }

        public bool IsColumn
        {
            get => _isColumn;
            set => SetValue(ref _isColumn, value, nameof(IsColumn));
        }


        public bool IsEnabledRow
        {
            get => _isEnabledRow;
            set => SetValue(ref _isEnabledRow, value, nameof(IsEnabledRow));
        }

        public bool IsEnabledColumn
        {
            get => _isEnabledColumn;
            set => SetValue(ref _isEnabledColumn, value, nameof(IsEnabledColumn));
        }


        public bool IsLastObjectTheTotal
        {
            get => _isLastObjectTheTotal;
            set => SetValue(ref _isLastObjectTheTotal, value, nameof(IsLastObjectTheTotal));
        }

        public bool IsFirstObjectTheTotal
        {
            get => _isFirstObjectTheTotal;
            set => SetValue(ref _isFirstObjectTheTotal, value, nameof(IsFirstObjectTheTotal));
        }

        public bool ShouldIgnoreOtherSubtotal
        {
            get => _shouldIgnoreOtherSubtotal;
            set => SetValue(ref _shouldIgnoreOtherSubtotal, value, nameof(ShouldIgnoreOtherSubtotal));
        }

        public ICommand OkCommand { get; set; }


        public event EventHandler<RequestCloseEventArgs> RequestClose;

        public CreateSubtotalsViewModel(ApplicationMenuViewModel avm)
        {
            _avm = avm;

            OkCommand = new DelegateCommand(ExecuteOkCommand, CanExecuteOkCommand);
        }


        internal void Initialise(List<int> processableRowIndexes, List<int> processableColumnIndexes)
        {
            // The lists are copied, so later changes to the caller's lists do not affect this view
            // model.
            _processableRowIndexes = new List<int>(processableRowIndexes);
            _processableColumnIndexes = new List<int>(processableColumnIndexes);
            

            // The total is the first object for a DPM document and the last object otherwise. Only
            // one of the two flags is set to true here.
            if(_avm.CurrentDocument.IsDPMDocument)
            {
                IsFirstObjectTheTotal = true;
            }
            else
            {
                IsLastObjectTheTotal = true;
            }
         

            // For example, rows [2, 5] and columns [] give IsEnabledRow true and IsEnabledColumn
            // false, so the code below selects IsRow.
            IsEnabledRow = _processableRowIndexes.Count > 0;
            IsEnabledColumn = _processableColumnIndexes.Count > 0;

            // When both directions are available, column is chosen. When neither is available,
            // both flags keep their current values.
            if (IsEnabledColumn)
            {
                IsColumn = true;
            }
            else if (IsEnabledRow)
            {
                IsRow = true;
            }


            // Depends on _avm.CurrentDocument being non-null, as does the check above.
            ShouldIgnoreOtherSubtotal =_avm.CurrentDocument.IsDPMDocument;

        }

        public bool CanExecuteOkCommand(object parameter)
        {
            return true;
        }

        public void ExecuteOkCommand(object parameter)
        {
            RequestClose?.Raise(this, new RequestCloseEventArgs { Value = true });
        }


        /// <summary>
        /// When a notification for IsRow or IsColumn arrives with that flag true, the other flag is
        /// set to false. That change re-enters this method with a false value and does nothing
        /// more, so the recursion stops after one step. Setting a flag to false never changes the
        /// other flag.
        /// </summary>
        protected override void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "Exp_IsLastObjectTheTotal":
                    if (IsLastObjectTheTotal)
                        IsFirstObjectTheTotal = false;
                    break;
                case "Exp_IsFirstObjectTheTotal":
                    if (IsFirstObjectTheTotal)
                        IsLastObjectTheTotal = false;
                    break;
                case nameof(IsRow):
                    if (IsRow)
                        IsColumn = false;
                    break;
                case nameof(IsColumn):
                    if (IsColumn)
                        IsRow = false;
                    break;
            }

            // Listeners are notified only after the companion flag has been adjusted.
            base.OnPropertyChanged(e);
        }

        
    }
}

/*
 * A dialog and its view model that ask the user to pick one value from a list. The dialog requires
 * a view model, listens weakly to its RequestClose event, sets DialogResult from it and closes.
 * Initialise replaces the list and picks the starting selection: the given value if it is in the
 * list, otherwise the first entry, otherwise null. It then raises change notifications for both.
 * OK closes with true and Cancel with false, and the caller reads SelectedValue once the dialog
 * returns.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Data;
using EnsureThat;
using Kent.Boogaart.HelperTrinity.Extensions;
using Common.ViewModelInfrastructure;
using Telerik.Windows.Controls;


namespace GalveRia.GetSelectedValueFromAListDialog
{
    /// <summary>
    /// Interaction logic for GetSelectedValueFromAListDialog.xaml
    /// </summary>
    public partial class GetSelectedValueFromAListDialog
    {
        public static readonly DependencyProperty GetSelectedValueFromAListViewModelProperty = DependencyProperty.Register("GetSelectedValueFromAListViewModel", typeof(GetSelectedValueFromAListViewModel), typeof(GetSelectedValueFromAListDialog));
        public GetSelectedValueFromAListViewModel GetSelectedValueFromAListViewModel
        {
            get { return (GetSelectedValueFromAListViewModel)GetValue(GetSelectedValueFromAListViewModelProperty); }
            set { SetValue(GetSelectedValueFromAListViewModelProperty, value); }
        }

        public GetSelectedValueFromAListDialog()
        {
            InitializeComponent();
        }

        public GetSelectedValueFromAListDialog(GetSelectedValueFromAListViewModel getSelectedValueFromAListViewModel)
            : this()
        {
            // A null view model throws. InitializeComponent has already run through this().
            Ensure.That(getSelectedValueFromAListViewModel, "getSelectedValueFromAListViewModel").IsNotNull();
            this.GetSelectedValueFromAListViewModel = getSelectedValueFromAListViewModel;
            AttachHandlers();
        }

        private void AttachHandlers()
        {
            // The weak subscription stops the view model from keeping the dialog alive.
            WeakEventManager<GetSelectedValueFromAListViewModel, RequestCloseEventArgs>.AddHandler(this.GetSelectedValueFromAListViewModel, "RequestClose", GetSelectedValueFromAListViewModel_RequestClose);
        }

        internal void GetSelectedValueFromAListViewModel_RequestClose(object sender, RequestCloseEventArgs e)
        {
            // Requires the window to have been shown with ShowDialog, or setting DialogResult
            // throws.
            this.DialogResult = e.Value;
            this.Close();
        }
    }

    /// <summary>
    /// The list and the selection, set by Initialise, announce their change to the view.
    /// </summary>
    public class GetSelectedValueFromAListViewModel : ViewModel
    {
        #region Data
        private ObservableCollection<object> _listOfValues;
        /// <summary>
        /// There is no setter. Only Initialise replaces the collection, which is why it raises the
        /// change notification itself.
        /// </summary>
        public ObservableCollection<object> ListOfValues
        {
            get { return _listOfValues; }
        }

        private object _selectedValue;
        public object SelectedValue
        {
            get { return _selectedValue; }
            set { SetValue(ref _selectedValue, value); }
        }

        public ICommand OkCommand { get; private set; }
        public ICommand CancelCommand { get; private set; }
        #endregion

        #region Ctor
        public GetSelectedValueFromAListViewModel()
        {
            // Starts as an empty collection, so bindings see a list before Initialise runs.
            _listOfValues = new ObservableCollection<object>();
            this.OkCommand = new Common.ViewModelInfrastructure.DelegateCommand(this.ExecuteOkCommand);
            this.CancelCommand = new Common.ViewModelInfrastructure.DelegateCommand(this.ExecuteCancelCommand);
        }
        
        #endregion

        #region RequestClose event
        public event EventHandler<RequestCloseEventArgs> RequestClose;

        private void ExecuteOkCommand(object parameter)
        {
            RequestClose.Raise(this, new RequestCloseEventArgs() { Value = true });
        }

        private void ExecuteCancelCommand(object parameter)
        {
            RequestClose.Raise(this, new RequestCloseEventArgs() { Value = false });
        }
        #endregion

        #region Operations
        /// <summary>
        /// The caller's collection is kept by reference, not copied, and it must be non-null.
        /// Contains compares with Equals. With list [A, B, C], a valueToSelect of B selects B. A
        /// valueToSelect of D or null selects A. An empty list selects null.
        /// </summary>
        public void Initialise(ObservableCollection<object> list, object valueToSelect)
        {
            _listOfValues = list;
            if(valueToSelect!=null && _listOfValues.Contains(valueToSelect))
            {
                // The field is written directly, bypassing the setter, so the notification for
                // SelectedValue comes from the end of this method instead.
                _selectedValue = valueToSelect;
            }
            else
            {
                _selectedValue = list.Count > 0 ? list.First() : null;
            }

            // The dialog is already showing this view model when it is initialised.
            OnPropertyChanged(nameof(ListOfValues));
            OnPropertyChanged(nameof(SelectedValue));
        }
        #endregion
    }
}

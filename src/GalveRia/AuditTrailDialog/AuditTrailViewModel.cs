/*
 * Backs the audit trail dialog. It holds the template whose history is shown, the grid rows and
 * the row the view has selected, and exposes three commands for the window to bind to. Rows starts
 * as an empty ObservableCollection so the grid can bind before any entries exist. Replacing the
 * collection raises a notification, and adding to it notifies through the collection itself.
 * Running OkCommand, RollBackCommand or ViewCommand raises RequestClose, which AuditTrailDialog
 * answers by closing its window.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using Unity;
using Common.ViewModelInfrastructure;
using Kent.Boogaart.HelperTrinity.Extensions;
using GalveRia.EnterpriseData;
using Services;
using Services.Contracts;
using Services.Presentation.Contracts;


namespace GalveRia.AuditTrailDialog
{
    /// <summary>
    /// View model for the Audit Trail Dialog.
    /// </summary>
    public class AuditTrailViewModel : ViewModel
    {
        #region Fields ...

        private readonly IUnityContainer _container;
        private readonly EnterpriseWindowsService _enterpriseService;
        private ReportContentDataViewModel _template;
        /// <summary>
        /// A bound grid tracks this collection through its own change events, so adding or removing
        /// rows needs no extra notification from this class.
        /// </summary>
        private ObservableCollection<AuditTrailRowViewModel> _rows;
        /// <summary>
        /// Holds whichever row the view assigns; it is null until one is set.
        /// </summary>
        private AuditTrailRowViewModel _gridSelectedItem;

        #endregion

        #region  Events... 

        /// <summary>
        /// Occurs when this view model requests to be closed.
        /// </summary>
        public event EventHandler<EventArgs> RequestClose;


        #endregion

        #region Properties ...

        /// <summary>
        /// Gets the template of this auditTrail
        /// </summary>
        public ReportContentDataViewModel Template
        {
            get
            {
                return _template;
            }
            set
            {
                _template = value;
                OnPropertyChanged("Template");
            }
        }

        /// <summary>
        /// Gets or sets the collection of rows in the audit collection
        /// </summary>
        public ObservableCollection<AuditTrailRowViewModel> Rows
        {
            get
            {
                return _rows;
            }
            // Assigning a new collection tells bindings to switch to it, and bindings detach from
            // the old one.
            set
            {
                _rows = value;
                OnPropertyChanged("Rows");
            }
        }

        /// <summary>
        /// Gets Selected Item in the grid
        /// </summary>
        public AuditTrailRowViewModel GridSelectedItem
        {
            get
            {
                return _gridSelectedItem;
            }
            // Set when the bound selection changes, then the change is announced to any other
            // binding that reads it.
            set
            {
                _gridSelectedItem = value;
                OnPropertyChanged("GridSelectedItem");
            }
        }

        #endregion Properties ...
       
        #region Commands ...

        /// <summary>
        /// Gets the command command for OK.
        /// </summary>
        public ICommand OkCommand { get; private set; }
        
        /// <summary>
        /// Gets the Roll Back command
        /// </summary>
        public ICommand RollBackCommand { get; private set; }
        
        /// <summary>
        /// Gets the View command
        /// </summary>
        public ICommand ViewCommand { get; private set; }
        
        #endregion Commands ...
        
        #region Constructor...

        public AuditTrailViewModel(IUnityContainer container, EnterpriseWindowsService windowsService)
        {
            _container = container;
            _enterpriseService = windowsService;
            // Set through the property rather than the field, so a change notification fires even
            // though no view is attached yet.
            Rows = new ObservableCollection<AuditTrailRowViewModel>();
            // Each command pairs an execute method with a can-execute method that returns true, so
            // the bound buttons stay enabled.
            OkCommand = new DelegateCommand(ExecuteOkCommand, CanExecuteOkCommand);
            RollBackCommand = new DelegateCommand(ExecuteRollBackCommand, CanExecuteRollBackCommand);
            ViewCommand = new DelegateCommand(ExecuteViewCommand, CanExecuteViewCommand);

        }

        #endregion Constructor...

        #region Methods...

        #region Confirm  Add Datasource Methods

        private bool CanExecuteOkCommand(object parameter)
        {
            return true;
        }

        /// <summary>
        /// Public, so the close can also be triggered directly without going through OkCommand.
        /// </summary>
        public void ExecuteOkCommand(object parameter)
        {
            
            RequestClose.Raise(this, new EventArgs());
        }

        #endregion Confirm  Add Datasource Methods

        #region Add Datasource Methods

        private bool CanExecuteRollBackCommand(object parameter)
        {
            return true;
        }

        /// <summary>
        /// Raises the same RequestClose event as OK, so the dialog closes when this command runs.
        /// </summary>
        public void ExecuteRollBackCommand(object parameter)
        {
            
            RequestClose.Raise(this, new EventArgs());
        }

        #endregion AddDatasource Methods

        #region Update Datasource Methods

        private bool CanExecuteViewCommand(object parameter)
        {
            return true;
        }


        public void ExecuteViewCommand(object parameter)
        {
            // Closes the dialog the same way; the sender is this view model and the event args are
            // empty.
            RequestClose.Raise(this, new EventArgs());
        }

        #endregion Update datasource methods
        
        #region Populate DataSet results

        internal void Initialise()
        {
        }

        #endregion Populate DataSet results

        #region Grid Select Changed

        protected override void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
        }

        #endregion Grid Select Changed
        
        #endregion Methods
        
    }
}

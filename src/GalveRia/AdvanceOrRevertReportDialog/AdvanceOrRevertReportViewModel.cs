/*
 * Holds the report and comment for the advance-or-revert dialog and tells the hosting window to
 * close when OK runs. Report and Comment store each value and then raise a change notification
 * under the property's name. OkCommand wraps ExecuteOkCommand in a DelegateCommand. Running it
 * raises RequestClose, which AdvanceOrRevertReportDialog subscribes to and answers by closing
 * itself.
 */
using System;
using System.Windows.Input;
using Unity;
using Common.ViewModelInfrastructure;
using Kent.Boogaart.HelperTrinity.Extensions;
using GalveRia.EnterpriseData;
using Services;


namespace GalveRia.AdvanceOrRevertReportDialog
{
    /// <summary>
    /// View model for the Advance Or Revert Report Dialog.
    /// </summary>
    public class AdvanceOrRevertReportViewModel : ViewModel
    {
        #region Fields ...

        private readonly IUnityContainer _container;
        private readonly EnterpriseWindowsService _enterpriseService;
        /// <summary>
        /// Backing field for Report; it stays null until a caller assigns the report.
        /// </summary>
        private ReportContentDataViewModel _report;
        private string _comment;

        #endregion

        #region  Events... 

        /// <summary>
        /// Occurs when this view model requests to be closed.
        /// </summary>
        public event EventHandler<EventArgs> RequestClose;

        #endregion

        #region Properties ...

        /// <summary>
        /// Gets or sets the report being advanced or reverted
        /// </summary>
        public ReportContentDataViewModel Report
        {
            get
            {
                return _report;
            }
            set
            {
                _report = value;
                // The name passed here must match the property name exactly, or bound controls
                // will not refresh.
                OnPropertyChanged("Report");
            }
        }

        /// <summary>
        /// Gets or sets the comment
        /// </summary>
        public string Comment
        {
            get
            {
                return _comment;
            }
            set
            {
                _comment = value;
                // The field is set before the notification, so handlers that read Comment see the
                // new text.
                OnPropertyChanged("Comment");
            }
        }

        #endregion Properties ...
       
        #region Commands ...

        /// <summary>
        /// Gets the command command for OK.
        /// </summary>
        public ICommand OkCommand { get; private set; }
        
       
        #endregion Commands ...

        #region Constructor...

        public AdvanceOrRevertReportViewModel(IUnityContainer container, EnterpriseWindowsService windowsService)
        {
            _container = container;
            _enterpriseService = windowsService;
            // Created here so the command exists before the view binds to it; the private setter
            // keeps it fixed for the object's lifetime.
            OkCommand = new DelegateCommand(ExecuteOkCommand, CanExecuteOkCommand);

        }

        #endregion Constructor...

        #region Methods...

        #region Confirm  Add Datasource Methods

        private bool CanExecuteOkCommand(object parameter)
        {
            return true;
        }

        /// <summary>
        /// Public, so code can close the dialog directly without going through the command.
        /// </summary>
        public void ExecuteOkCommand(object parameter)
        {
            
            // Passes this view model as the sender; the dialog closes only if it subscribed first,
            // which its parameterised constructor does.
            RequestClose.Raise(this, new EventArgs());
        }

        #endregion Confirm  Add Datasource Methods

        
        #endregion Methods
        
    }
}

/*
 * Drives a dialog that lists reporting types in a grid and lets the user add, edit and delete them
 * through two forms bound to this view model, saving each change through EnterpriseWindowsService.
 * Initialise must run before the grid or the Add form is used: it loads the reporting types as
 * name-sorted row view models, along with cached securities, milestone settings, workflows and
 * frequencies. Any assignment of a non-null GridSelectedItem goes through the OnPropertyChanged
 * override, which copies that row into the Edit form fields and refetches its users or groups. The
 * commands switch the InAddMode and InEditMode flags, the toolbar flags and grid selection
 * together. The IDataErrorInfo indexer checks the name field and sets the one flag that gates both
 * save commands.
 */
namespace GalveRia.ReportingTypeDialog
{
    using Services;
    using System;
    using System.Windows.Input;
    using Common.ViewModelInfrastructure;
    using System.ComponentModel;
    using Enterprise.ServiceData;
    using System.Collections.ObjectModel;
    using Services.Application.Contracts.MessageService;
    using System.Collections.Generic;
    using System.Windows;
    using Common.Helpers;
    using Kent.Boogaart.HelperTrinity.Extensions;
    using Unity;
    using System.Linq;
    using GalveRia.Properties;

    /// <summary>
    /// Implements IDataErrorInfo so bindings can ask the indexer below for error text on NameToAdd
    /// and NameToEdit; that same indexer updates the validity flag read by FormIsValid.
    /// </summary>
    public class ReportingTypeViewModel : ViewModel, IDataErrorInfo
    {
        #region private propertoes
        private IUnityContainer _container;
        private EnterpriseWindowsService _enterpriseService;
        private IMessageService _messageService;
        /// <summary>
        /// Supplies the user assignment dialog used by ExecuteShowUserGroupsDialogCommand.
        /// </summary>
        private ApplicationMenuViewModel _avm;
        /// <summary>
        /// A single validity flag shared by the Add and Edit forms: the indexer writes it when it
        /// checks NameToAdd or NameToEdit, ExecuteEditCommand sets it to true on entry, and
        /// FormIsValid exposes it to both save commands.
        /// </summary>
        private bool _nameValid;
        /// <summary>
        /// Set to false only in the constructor, and to true after a successful add, edit or delete
        /// or after the user dialog runs, so it covers the whole life of the dialog; Initialise and
        /// refresh leave it unchanged.
        /// </summary>
        private bool _changesMade;

        #endregion

        #region public properties

        public bool AnyChangesMade
        {
            get { return _changesMade; }
        }

        /// <summary>
        /// Local cache of milestone settings, loaded by Initialise and kept in step by the save
        /// commands; the GridSelectedItem handler takes the first entry whose ReportingTypeId
        /// matches the selected row, and First throws if there is none.
        /// </summary>
        private List<MilestoneSetting> _mileStoneSettings;
        public List<MilestoneSetting> MilestoneSettings
        {
            get
            {
                return _mileStoneSettings;
            }
            set
            {
                _mileStoneSettings = value;
                OnPropertyChanged("MilestoneSettings");

            }
        }

        /// <summary>
        /// Cache of user or group assignments; the GridSelectedItem handler reloads it in full from
        /// the service on every selection, so anything added here locally is replaced at the next
        /// selection.
        /// </summary>
        private List<ReportingTypeSecurity> _reportingTypeSecurities;
        public List<ReportingTypeSecurity> ReportingTypeSecurities
        {
            get
            {
                return _reportingTypeSecurities;
            }
            set
            {
                _reportingTypeSecurities = value;
                OnPropertyChanged("ReportingTypeSecurities");

            }
        }
         
        /// <summary>
        /// Reflects only the most recent name check and is not recomputed here; it changes only
        /// when the indexer runs again or ExecuteEditCommand resets it.
        /// </summary>
        public bool FormIsValid
        {
            get
            {
                return _nameValid;
            }
        }


        /// <summary>
        /// Observable Collection of reporting types
        /// </summary>
        private ObservableCollection<ReportingTypeRowViewModel> _reportingTypes;
        public ObservableCollection<ReportingTypeRowViewModel> ReportingTypes
        {
            get
            {
                // Builds a fresh collection sorted by Name on every read, so index 0 is the
                // alphabetically first row and changes to the returned collection never reach
                // _reportingTypes; code that adds or removes rows must use the backing field and
                // raise ReportingTypes itself. The rows are the same instances as in the backing
                // field, and reading before Initialise fails because that field is still null.
                var returnValue = new ObservableCollection<ReportingTypeRowViewModel>();
                _reportingTypes.OrderBy(rt => rt.Name).ToList().ForEach(
                    rt =>
                    {
                        returnValue.Add(rt);
                    });

                return returnValue;
            }
            set
            {
                _reportingTypes = value;
                OnPropertyChanged("ReportingTypes");
            }
        }

        /// <summary>
        /// Variable to bind the selected item in the grid to
        /// </summary>
        private ReportingTypeRowViewModel _gridSelectedItem;
        /// <summary>
        /// Assigning a non-null row triggers the OnPropertyChanged override, which refills every
        /// Edit form field from that row; assigning null leaves the Edit fields as they were.
        /// </summary>
        public ReportingTypeRowViewModel GridSelectedItem
        {
            get
            {
                return _gridSelectedItem;
            }
            set
            {
                _gridSelectedItem = value;
                OnPropertyChanged("GridSelectedItem");
            }
        }

        /// <summary>
        /// Variable to hold the selected item from grid
        /// 
        /// This variable is used to hold the copy of the selected item to support cancel operation in Edit mode
        /// </summary>
        private ReportingTypeRowViewModel _gridSelectedItemCopy;
        /// <summary>
        /// ExecuteSaveEditCommand compares this copy's FrequencyId with the edited frequency, and
        /// ExecuteCancelEditCommand uses its Id to find the row to reselect.
        /// </summary>
        public ReportingTypeRowViewModel GridSelectedItemCopy
        {
            get
            {
                return _gridSelectedItemCopy;
            }
            set
            {
                _gridSelectedItemCopy = value;
                OnPropertyChanged("GridSelectedItemCopy");
            }
        }

        /// <summary>
        /// This must be set to false when Add/Edit form presented
        /// </summary>
        private bool _enableSelection;
        public bool EnableSelection
        {
            get
            {
                return _enableSelection;
            }
            set
            {
                _enableSelection = value;
                OnPropertyChanged("EnableSelection");
            }
        }

        /// <summary>
        /// Toolbar buttons in this view model are held here
        /// They will be enable/disable at runtime according to the need
        /// </summary>
        private bool _deleteButtonMode;
        /// <summary>
        /// Delete, Edit and Add flags are turned off together when a form opens and back on when it
        /// closes; they are separate from the commands' CanExecute checks.
        /// </summary>
        public bool DeleteButtonMode
        {
            get
            {
                return _deleteButtonMode;
            }
            set
            {
                _deleteButtonMode = value;
                OnPropertyChanged("DeleteButtonMode");
            }
        }
        private bool _editButtonMode;
        public bool EditButtonMode
        {
            get
            {
                return _editButtonMode;
            }
            set
            {
                _editButtonMode = value;
                OnPropertyChanged("EditButtonMode");
            }
        }
        private bool _addButtonMode;
        public bool AddButtonMode
        {
            get
            {
                return _addButtonMode;
            }
            set
            {
                _addButtonMode = value;
                OnPropertyChanged("AddButtonMode");
            }
        }

        private bool _inEditMode;
        /// <summary>
        /// The commands never set InAddMode and InEditMode true at the same time. These flags
        /// decide which form the user dialog, the name validation and refresh act on, and while
        /// either is set the Close, Add and Edit commands report that they cannot run.
        /// </summary>
        public bool InEditMode
        {
            get
            {
                return _inEditMode;
            }
            set
            {
                _inEditMode = value;
                OnPropertyChanged("InEditMode");
            }
        }
        private bool _inAddMode;
        public bool InAddMode
        {
            get
            {
                return _inAddMode;
            }
            set
            {
                _inAddMode = value;
                OnPropertyChanged("InAddMode");
            }
        }

        #region Add/Edit Form Elements

        private Visibility _addvisibilityy;
        /// <summary>
        /// The commands set AddVisibilityy and EditVisibilityy in pairs. EditVisibilityy starts
        /// visible as the enum default and stays visible outside Edit mode too. It collapses only
        /// while adding, or when cancelling an add finds the grid empty.
        /// </summary>
        public Visibility AddVisibilityy
        {
            get
            {
                return _addvisibilityy;
            }
            set
            {
                _addvisibilityy = value;
                OnPropertyChanged("AddVisibilityy");
            }
        }
        private Visibility _editvisibilityy;
        public Visibility EditVisibilityy
        {
            get
            {
                return _editvisibilityy;
            }
            set
            {
                _editvisibilityy = value;
                OnPropertyChanged("EditVisibilityy");
            }
        }

        /// <summary>
        /// Variable to hold the list of frequency 
        /// </summary>
        private List<Frequency> _frequencies;
        public List<Frequency> Frequencies
        {
            get
            {
                // Returns a new list sorted by Value on every read; it holds the same Frequency
                // instances as _frequencies, which the selection lookups search directly.
                return _frequencies.OrderBy(setting => setting.Value).ToList();
            }
            set
            {
                _frequencies = value;
                OnPropertyChanged("Frequencies");
            }
        }

        /// <summary>
        /// Variable to hold the list of workflows
        /// </summary>
        private List<Workflow> _workflows;
        public List<Workflow> Workflows
        {
            get
            {
                return _workflows;
            }
            set
            {
                _workflows = value;
                OnPropertyChanged("Workflows");
            }
        }

        private IList<DeadLineTypeEnum> _deadlines;
        public IList<DeadLineTypeEnum> Deadlines
        {
            get
            {
                return _deadlines;
            }
            set
            {
                SetValue(ref _deadlines, value, "Deadlines");
            }
        }

        /// <summary>
        /// Variable to hold the name for Add form
        /// </summary>
        private string _nameAdd;
        public string NameToAdd
        {
            get
            {
                return _nameAdd;
            }
            set
            {
                // Trimmed before storing, so leading and trailing spaces never reach validation or
                // the saved name, and a whitespace-only entry becomes empty and fails the
                // empty-name check; the assigned value must not be null because Trim is called on
                // it.
                _nameAdd = value.Trim();
                OnPropertyChanged("NameToAdd");
            }
        }

        /// <summary>
        /// Variable to hold the string with Users or User Groups for Add form
        /// </summary>
        private List<string> _userGroupsToAddCollection;
        public List<string> UserGroupsToAddCollection
        {
            get
            {
                return _userGroupsToAddCollection;
            }
            set
            {
                _userGroupsToAddCollection = value;
                OnPropertyChanged("UserGroupsToAddCollection");
            }
        }
        public string UserGroupsToAdd
        {
            get
            {
                // Joins the names with ", " in list order. The first item seeds the result, and
                // the loop skips that item once before appending each later one: ["Finance",
                // "Audit", "Ops"] gives "Finance, Audit, Ops", and a null or empty list gives an
                // empty string. The string is recomputed on each read and is re-raised whenever
                // UserGroupsToAddCollection is raised.
                var returnValue = string.Empty;
                if (UserGroupsToAddCollection != null && UserGroupsToAddCollection.Count > 0)
                {
                    returnValue = UserGroupsToAddCollection[0];
                    bool skipOnce = true;
                    UserGroupsToAddCollection.ToList().ForEach(
                        inf => {
                            if (!skipOnce)
                            {
                                returnValue = string.Format("{0}, {1}", returnValue, inf);
                            }
                            skipOnce = false;
                        });
                }
                return returnValue;
            }
        }

        /// <summary>
        /// Variable to hold the XBRL Output flag
        /// </summary>
        private bool _isCheckedXbrlOutputAdd;
        public bool IsCheckedXbrlOutputAdd
        {
            get
            {
                return _isCheckedXbrlOutputAdd;
            }
            set
            {
                _isCheckedXbrlOutputAdd = value;
                OnPropertyChanged("IsCheckedXbrlOutputAdd");
            }
        }


        /// <summary>
        /// Variable to hold the comparative period for Add form
        /// </summary>
        private int _comparativePeriodNumericUpDownAdd;
        public int ComparativePeriodNumericUpDownAdd
        {
            get
            {
                return _comparativePeriodNumericUpDownAdd;
            }
            set
            {
                _comparativePeriodNumericUpDownAdd = value;
                OnPropertyChanged("ComparativePeriodNumericUpDownAdd");
            }
        }

        /// <summary>
        /// Variable to hold the workflow value for Add form
        /// </summary>
        private Workflow _selectedWorkflowToAdd;
        public Workflow SelectedWorkflowToAdd
        {
            get
            {
                return _selectedWorkflowToAdd;
            }
            set
            {
                _selectedWorkflowToAdd = value;
                OnPropertyChanged("SelectedWorkflowToAdd");
            }
        }

        /// <summary>
        /// Variable to hold the frequency value for Add form
        /// </summary>
        private Frequency _selectedFrequencyToAdd;
        public Frequency SelectedFrequencyToAdd
        {
            get
            {
                return _selectedFrequencyToAdd;
            }
            set
            {
                _selectedFrequencyToAdd = value;
                OnPropertyChanged("SelectedFrequencyToAdd");
            }
        }

        /// <summary>
        /// Variable to hold the deadline value for Add form
        /// </summary>
        private int _deadlineNumericUpDownAdd;
        public int DeadlineNumericUpDownAdd
        {
            get
            {
                return _deadlineNumericUpDownAdd;
            }
            set
            {
                _deadlineNumericUpDownAdd = value;
                OnPropertyChanged("DeadlineNumericUpDownAdd");
            }
        }

        /// <summary>
        /// Variable to hold the deadline type selected for Add form
        /// </summary>
        private DeadLineTypeEnum _selectedDeadlineToAdd;
        /// <summary>
        /// The enum member's name, not its number, is what the add save stores as the milestone
        /// Name.
        /// </summary>
        public DeadLineTypeEnum SelectedDeadlineToAdd
        {
            get
            {
                return _selectedDeadlineToAdd;
            }
            set
            {
                _selectedDeadlineToAdd = value;
                OnPropertyChanged("SelectedDeadlineToAdd");
            }
        }

        /// <summary>
        /// Variable to hold the name for Edit form
        /// </summary>
        private string _nameEdit;
        public string NameToEdit
        {
            get
            {
                return _nameEdit;
            }
            set
            {
                // Trimmed like NameToAdd; the GridSelectedItem handler assigns the stored name
                // here, so a loaded reporting type with a null name would throw at this point.
                _nameEdit = value.Trim();
                OnPropertyChanged("NameToEdit");
            }
        }


        /// <summary>
        /// Variable to hold the string with Users or User Groups for Edit forms
        /// </summary>
        private List<string> _userGroupsToEditCollection;
        public List<string> UserGroupsToEditCollection
        {
            get
            {
                return _userGroupsToEditCollection;
            }
            set
            {
                _userGroupsToEditCollection = value;
                OnPropertyChanged("UserGroupsToEditCollection");
            }
        }
        public string UserGroupsToEdit
        {
            get
            {
                // Same join as UserGroupsToAdd, applied to the Edit form's list.
                var returnValue = string.Empty;
                if (UserGroupsToEditCollection != null && UserGroupsToEditCollection.Count > 0)
                {
                    returnValue = UserGroupsToEditCollection[0];
                    bool skipOnce = true;
                    UserGroupsToEditCollection.ToList().ForEach(
                        inf => {
                            if (!skipOnce)
                            {
                                returnValue = string.Format("{0}, {1}", returnValue, inf);
                            }
                            skipOnce = false;
                        });
                }
                return returnValue;
            }
        }


        /// <summary>
        /// Variable to hold the XBRL Output flag
        /// </summary>
        private bool _isCheckedXbrlOutputEdit;
        public bool IsCheckedXbrlOutputEdit
        {
            get
            {
                return _isCheckedXbrlOutputEdit;
            }
            set
            {
                _isCheckedXbrlOutputEdit = value;
                OnPropertyChanged("IsCheckedXbrlOutputEdit");
            }
        }


        /// <summary>
        /// Variable to hold the comparative period for Edit form
        /// </summary>
        private int _comparativePeriodNumericUpDownEdit;
        public int ComparativePeriodNumericUpDownEdit
        {
            get
            {
                return _comparativePeriodNumericUpDownEdit;
            }
            set
            {
                _comparativePeriodNumericUpDownEdit = value;
                OnPropertyChanged("ComparativePeriodNumericUpDownEdit");
            }
        }

        /// <summary>
        /// Variable to hold the workflow value for Edit form
        /// </summary>
        private Workflow _selectedWorkflowToEdit;
        public Workflow SelectedWorkflowToEdit
        {
            get
            {
                return _selectedWorkflowToEdit;
            }
            set
            {
                _selectedWorkflowToEdit = value;
                OnPropertyChanged("SelectedWorkflowToEdit");
            }
        }

        /// <summary>
        /// Variable to hold the frequency value for Edit form
        /// </summary>
        private Frequency _selectedFrequencyToEdit;
        public Frequency SelectedFrequencyToEdit
        {
            get
            {
                return _selectedFrequencyToEdit;
            }
            set
            {
                _selectedFrequencyToEdit = value;
                OnPropertyChanged("SelectedFrequencyToEdit");
            }
        }

        /// <summary>
        /// Variable to hold the deadline value for Edit form
        /// </summary>
        private int _deadlineNumericUpDownEdit;
        public int DeadlineNumericUpDownEdit
        {
            get
            {
                return _deadlineNumericUpDownEdit;
            }
            set
            {
                _deadlineNumericUpDownEdit = value;
                OnPropertyChanged("DeadlineNumericUpDownEdit");
            }
        }

        /// <summary>
        /// Variable to hold the deadline type selected for Edit form
        /// </summary>
        private DeadLineTypeEnum _selectedDeadlineToEdit;
        /// <summary>
        /// Chosen by the GridSelectedItem handler from the milestone Name, and written back as that
        /// name by the edit save.
        /// </summary>
        public DeadLineTypeEnum SelectedDeadlineToEdit
        {
            get
            {
                return _selectedDeadlineToEdit;
            }
            set
            {
                _selectedDeadlineToEdit = value;
                OnPropertyChanged("SelectedDeadlineToEdit");
            }
        }

        #endregion

        #endregion

        #region public commands

        /// <summary>
        /// Instance of ICommand to bind the Add Button in GUI to view model
        /// </summary>
        public ICommand AddCommand { get; set; }

        /// <summary>
        /// Instance of ICommand to bind the Edit Button in GUI to view model
        /// </summary>
        public ICommand EditCommand { get; set; }

        /// <summary>
        /// Instance of ICommand to bind the Delete Button in GUI to view model
        /// </summary>
        public ICommand DeleteCommand { get; set; }

        /// <summary>
        /// Instance of ICommand to bind the close Button in GUI to view model
        /// </summary>
        public ICommand CloseCommand { get; set; }

        /// <summary>
        /// Instance of ICommand to bind the save button in the Add form
        /// </summary>
        public ICommand SaveAddCommand { get; set; }

        /// <summary>
        /// Instance of ICommand to bind the Cancel button in the Add form
        /// </summary>
        public ICommand CancelAddCommand { get; set; }

        /// <summary>
        /// Instance of ICommand to bind the save button in the Edit form
        /// </summary>
        public ICommand SaveEditCommand { get; set; }

        /// <summary>
        /// Instance of ICommand to bind the Cancel button in the Edit form
        /// </summary>
        public ICommand CancelEditCommand { get; set; }

        public ICommand AddReportingTypeToRightCommand { get; set; }

        public ICommand AddReportingTypeToLeftCommand { get; set; }

        public ICommand EditAddReportingTypeToRightCommand { get; set; }

        public ICommand EditAddReportingTypeToLeftCommand { get; set; }

        /// <summary>
        /// Instance of ICommand to bind the '...' button to open show user group dialog
        /// Used for both Edit and Add form
        /// </summary>
        public ICommand ShowUserGroupsDialogCommand { get; set; }
        public ICommand RefreshCommand { get; private set; }
        #endregion



        /// <summary>
        /// Raised only by ExecuteCloseCommand, whose CanExecute refuses while a form is open.
        /// </summary>
        public event EventHandler<EventArgs> RequestClose;

        /// <summary>
        /// The constructor of the reporting type view model
        /// </summary>
        /// <param name="container"></param>
        /// <param name="avm"></param>
        /// <param name="enterpriseService"></param>
        /// <param name="msgService"></param>
        public ReportingTypeViewModel(IUnityContainer container, ApplicationMenuViewModel avm, EnterpriseWindowsService enterpriseService, IMessageService msgService)
        {
            //copy the passed parameters
            _container = container;
            // Only stores the dependencies and sets up the flags and commands; nothing is loaded
            // from the service here. Initialise, or the refresh command, must run before the grid,
            // the Add command or a row selection is used.
            _enterpriseService = enterpriseService;
            _messageService = msgService;
            _avm = avm;

            //init add form as hidden
            AddVisibilityy = Visibility.Collapsed;
            // Starts in browse mode: selection and all three toolbar flags on, both form flags
            // off, and the Add form hidden.
            EnableSelection = true;
            InAddMode = false;
            InEditMode = false;
            DeleteButtonMode = true;
            AddButtonMode = true;
            EditButtonMode = true;
            _changesMade = false;


            // Both user lists are created once here, and the code in this class afterwards only
            // clears and refills them, so change notifications always refer to the same instances.
            ComparativePeriodNumericUpDownAdd = 1;
            UserGroupsToAddCollection = new List<string>();

            UserGroupsToEditCollection = new List<string>();

            // Each DelegateCommand pairs an Execute method with the CanExecute predicate that
            // decides whether the command may run.
            EditCommand = new DelegateCommand(ExecuteEditCommand, CanExecuteEditCommand);
            SaveEditCommand = new DelegateCommand(ExecuteSaveEditCommand, CanExecuteSaveEditCommand);
            CancelEditCommand = new DelegateCommand(ExecuteCancelEditCommand, CanExecuteCancelEditCommand);
            AddCommand = new DelegateCommand(ExecuteAddCommand, CanExecuteAddCommand);
            SaveAddCommand = new DelegateCommand(ExecuteSaveAddCommand, CanExecuteSaveAddCommand);
            CancelAddCommand = new DelegateCommand(ExecuteCancelAddCommand, CanExecuteCancelAddCommand);
            DeleteCommand = new DelegateCommand(ExecuteDeleteCommand, CanExecuteDeleteCommand);
            CloseCommand = new DelegateCommand(ExecuteCloseCommand, CanExecuteCloseCommand);
            ShowUserGroupsDialogCommand = new DelegateCommand(ExecuteShowUserGroupsDialogCommand, CanExecuteShowUserGroupsDialogCommand);
            RefreshCommand = new DelegateCommand(ExecuteRefreshCommand, CanExecuteRefreshCommand);
        }

        private bool CanExecuteRefreshCommand(object parameter)
        {
            return true;
        }

        public void ExecuteRefreshCommand(object parameter)
        {
            // Any open form is closed first, so the mode flags and toolbar are back in browse mode
            // before Initialise replaces every cache. Cancelling an edit needs the old rows,
            // because it looks up the edited row in _reportingTypes.
            if (InAddMode)
                ExecuteCancelAddCommand(null);
            if (InEditMode)
                ExecuteCancelEditCommand(null);
            Initialise();
        }


        public bool CanExecuteShowUserGroupsDialogCommand(object parameter)
        {
            return true;
        }

        public void ExecuteShowUserGroupsDialogCommand(object parameter)
        {
            if (InAddMode)
            {
                // The dialog receives the current list and returns the list to use, which replaces
                // the contents in place. The property is raised by hand because the list instance
                // does not change, and the override then also raises the joined string.
                List<string> usersOrUserGroups = _avm.ShowUserAssignmentDialog(UserGroupsToAddCollection);
                UserGroupsToAddCollection.Clear();
                UserGroupsToAddCollection.AddRange(usersOrUserGroups);
                OnPropertyChanged("UserGroupsToAddCollection");
            }
            // The two blocks are independent ifs; with neither form open, no dialog is shown.
            if (InEditMode)
            {
                List<string> usersOrUserGroups = _avm.ShowUserAssignmentDialog(UserGroupsToEditCollection);
                UserGroupsToEditCollection.Clear();
                UserGroupsToEditCollection.AddRange(usersOrUserGroups);
                OnPropertyChanged("UserGroupsToEditCollection");
            }
            // Set whenever this method runs, whatever the dialog returned and even when no form is
            // open.
            _changesMade = true;
        }

        /// <summary>
        /// Close command for the view model
        /// Uses the RequestClose event to tell clients view has been closed
        /// </summary>
        /// <param name="param"></param>
        public bool CanExecuteCloseCommand(object param)
        {
            // Closing is refused while the Add or Edit form is open, so form input must be saved
            // or cancelled first.
            return !InAddMode && !InEditMode;
        }

        public void ExecuteCloseCommand(object param)
        {
            RequestClose.Raise(this, new EventArgs());
        }



        /// <summary>
        /// Command for entering the Add Reporting Type form
        /// This is to hide any edit form and display add form
        /// </summary>
        /// <param name="param"></param>
        public bool CanExecuteAddCommand(object param)
        {
            // Only one form at a time: Add is offered only when neither form is open.
            return !InAddMode && !InEditMode;
        }

        public void ExecuteAddCommand(object param)
        {

            // The toolbar flags and EnableSelection are turned off so the grid and the other
            // actions stay idle while the form is open. ResetAddForm runs last so the Add fields
            // start from defaults rather than from a previous add.
            EditVisibilityy = Visibility.Collapsed;
            AddVisibilityy = Visibility.Visible;
            InAddMode = true;
            InEditMode = false;
            DeleteButtonMode = false;
            EditButtonMode = false;
            AddButtonMode = false;
            EnableSelection = false;
            ResetAddForm();
        }

        /// <summary>
        /// Set defauld values in the add form
        /// </summary>
        private void ResetAddForm()
        {
            NameToAdd = string.Empty;
            // Defaults to the first workflow in service order, or null when there are none, and to
            // the frequency whose Value is 12. First throws if no such frequency was loaded, so
            // this needs Initialise to have run and that frequency to exist.
            SelectedWorkflowToAdd = _workflows.Count > 0 ? _workflows.First() : null;
            SelectedFrequencyToAdd = _frequencies.Where(freq => freq.Value == 12).First();
            SelectedDeadlineToAdd = DeadLineTypeEnum.Days;
            DeadlineNumericUpDownAdd = 1;
            IsCheckedXbrlOutputAdd = false;
            ComparativePeriodNumericUpDownAdd = 1;
            // Cleared in place and raised by hand, which also refreshes the joined UserGroupsToAdd
            // text.
            UserGroupsToAddCollection.Clear();
            OnPropertyChanged("UserGroupsToAddCollection");

        }

        /// <summary>
        /// Save command for the add form
        /// </summary>
        /// <param name="param"></param>
        public bool CanExecuteSaveAddCommand(object param)
        {
            return FormIsValid;
        }
        public void ExecuteSaveAddCommand(object param)
        {
            bool nameAlreadyExist = false;
            //check if name already exist in database
            var reportingTypes = _enterpriseService.GetReportingTypes();
            // The name is checked again against the service's current list, not the cached rows; a
            // null or empty list counts as no clash. This comparison is exact and case-sensitive,
            // while the indexer's check against the cached rows ignores case.
            if (reportingTypes != null && reportingTypes.Count > 0)
            {
                nameAlreadyExist = reportingTypes.Any(rt => rt.Name == NameToAdd);
            }

            if (!nameAlreadyExist)
            {
                //get the list of users from the control
                List<string> userNames = new List<string>();
                // The users are copied into a new list so the saved records do not share the
                // form's list, which ResetAddForm and the user dialog later clear.
                UserGroupsToAddCollection.ForEach(user =>
                {
                    userNames.Add(user);
                });

                // SelectedFrequencyToAdd and SelectedWorkflowToAdd must be non-null here because
                // their Id is read; the workflow is null when no workflows were loaded.
                var addedReportingType = new ReportingType()
                {
                    Name = NameToAdd,
                    FrequencyId = SelectedFrequencyToAdd.Id,
                    NoOfComparitivePeriods = ComparativePeriodNumericUpDownAdd,
                    WorkflowId = SelectedWorkflowToAdd.Id,
                    XbrlOutput = IsCheckedXbrlOutputAdd
                };

                // The deadline is sent as a milestone whose Name is the enum name: Weeks with 2 in
                // the box is saved as Name "Weeks", Value 2. The GridSelectedItem handler matches
                // on that same string when the row is selected.
                var deadline = new MilestoneSetting()
                {
                    IsDeletable = false,
                    Value = DeadlineNumericUpDownAdd,
                    Name = SelectedDeadlineToAdd.ToString()
                };

                //call the service and add the reporting type
                var addedReportingTypeId = _enterpriseService.AddReportingType(addedReportingType, userNames, deadline);
                // A null id means the service did not add the type; the form then stays open in
                // Add mode and the error is shown.
                if (addedReportingTypeId != null)
                {
                    // The caches are updated before the new row is selected. Setting
                    // GridSelectedItem runs the Edit form refill, which takes the row's milestone
                    // with First and would throw without the entry added below.
                    _reportingTypeSecurities.Add(new ReportingTypeSecurity()
                    {
                        ReportingTypeId = addedReportingTypeId.Value,
                        UserOrUserGroupNames = userNames
                    });
                    _mileStoneSettings.Add(new MilestoneSetting()
                    {
                        IsDeletable = false,
                        Value = DeadlineNumericUpDownAdd,
                        ReportingTypeId = addedReportingTypeId.Value,
                        Name = SelectedDeadlineToAdd.ToString()
                    });
                    //update the reportingtype Id                
                    addedReportingType.Id = addedReportingTypeId.Value;
                    //update the list
                    _reportingTypes.Add(new ReportingTypeRowViewModel(this) { ReportingType = addedReportingType });

                    //update the main grid
                    GridSelectedItem = _reportingTypes.Count() > 0 ? _reportingTypes.Last() : null;
                    // The row just added was selected above as the Last of the unsorted backing
                    // collection, whatever its place in the sorted grid; raising ReportingTypes
                    // makes readers fetch a new sorted copy that includes it.
                    OnPropertyChanged("ReportingTypes");

                    InAddMode = false;
                    InEditMode = false;

                    // Back to browse mode, with the Edit form filled from the new row.
                    AddVisibilityy = Visibility.Collapsed;
                    EditVisibilityy = Visibility.Visible;
                    EnableSelection = true;
                    EditButtonMode = true;
                    AddButtonMode = true;
                    DeleteButtonMode = true;
                    _changesMade = true;


                }
                else
                {
                    _messageService.ShowError(Resources.ReportingTypeViewModelErrorOccurredWhenAddingRTypeMessage);
                }
            }
            else
            {
                // A duplicate name leaves the form open with the values as entered.
                _messageService.ShowWarning(Resources.ReportingTypeViewModelReportingTypeNameAlreadyExistsMessage, Resources.ReportingTypeViewModelReportingTypeNameAlreadyExistsCaption);
            }

        }

        /// <summary>
        /// Cancel command for the add form
        /// </summary>
        /// <param name="param"></param>
        public bool CanExecuteCancelAddCommand(object param)
        {
            return true;
        }
        public void ExecuteCancelAddCommand(object param)
        {
            AddVisibilityy = Visibility.Collapsed;
            EditVisibilityy = Visibility.Visible;
            EnableSelection = true;
            InAddMode = false;
            InEditMode = false;

            // ReportingTypes is sorted, so the alphabetically first row is selected, which also
            // refills the Edit form. With no rows, the Add fields are reset and the Edit form is
            // hidden.
            if (ReportingTypes.Count > 0)
            {
                GridSelectedItem = ReportingTypes[0];
            }
            else
            {
                ResetAddForm();
                EditVisibilityy = Visibility.Collapsed;
            }
            EditButtonMode = true;
            AddButtonMode = true;
            DeleteButtonMode = true;
        }


        /// <summary>
        /// Delete command for the reporting type
        /// </summary>
        /// <param name="param"></param>
        public bool CanExecuteDeleteCommand(object param)
        {
            // Checks only for rows and a selected row, not the mode flags.
            return ReportingTypes != null && ReportingTypes.Count > 0 && GridSelectedItem != null;
        }

        public void ExecuteDeleteCommand(object param)
        {
            // Any answer other than OK from the confirmation aborts with nothing changed.
            if (_messageService.ShowWarningQuestion(Resources.ReportingTypeViewModelAreYouSureDeleteMessage, false) != MessageBoxResult.OK)
            {
                return;
            }

            // A type still used by organisations is not deleted, and the warning names the row and
            // the count, such as 3 organisations. A null count is handled like zero, and the
            // delete goes ahead.
            int? numOfOrgUsingThisReportingType = _enterpriseService.GetNumberOfOrganisationsUsingThisReportingType(GridSelectedItem.ReportingType.Id);

            if (numOfOrgUsingThisReportingType != null && numOfOrgUsingThisReportingType > 0)
            {
                string message = string.Format(Resources.ReportingTypeViewModelCannotDeleteMessage, GridSelectedItem.Name, numOfOrgUsingThisReportingType);
                _messageService.ShowWarning(message);
                return;
            }
            // A type that is no longer in the service's list is treated as already gone and is
            // only removed from the grid; otherwise the service call with true must succeed first.
            var exists = _enterpriseService.GetReportingTypes().Any(rt => rt.Id == GridSelectedItem.ReportingType.Id);

            bool? result = null;

            if (exists)
            {
                result = _enterpriseService.MarkReportingTypeDeleted(GridSelectedItem.ReportingType.Id, true);
            }
            else
            {
                result = true;
            }

            // A null or false result counts as failure. On success the row leaves the backing
            // collection and the alphabetically first remaining row is selected. If none remains,
            // the selection becomes null and the Edit fields keep the deleted row's values.
            if (result != null && result == true)
            {
                _reportingTypes.Remove(GridSelectedItem);
                OnPropertyChanged("ReportingTypes");
                //Update the selected item to point to the first item in the new updated list
                GridSelectedItem = ReportingTypes.Count > 0 ? ReportingTypes[0] : null;

                DeleteButtonMode = true;
                EditButtonMode = true;
                AddButtonMode = true;
                _changesMade = true;
            }
            else
            {
                _messageService.ShowError(Resources.ReportingTypeViewModelErrorWhenDeletingReportingType);
            }
        }

        /// <summary>
        /// Command for Edit Reporting Type
        /// This is going to hide the Add form and make the edit mode to true.
        /// This will display the Edit form
        /// </summary>
        public bool CanExecuteEditCommand(object param)
        {
            // Needs a selected row and no open form.
            return GridSelectedItem != null && !InEditMode && !InAddMode;
        }

        public void ExecuteEditCommand(object param)
        {
            //create a deep copy of the grid selecteditem for cancel operation
            GridSelectedItemCopy = new ReportingTypeRowViewModel(this);
            // Cancel uses this clone to find the row again by Id, and save compares the clone's
            // frequency with the edited one.
            GridSelectedItemCopy = (ReportingTypeRowViewModel)GridSelectedItem.Clone();

            AddVisibilityy = Visibility.Collapsed;
            EditVisibilityy = Visibility.Visible;

            InAddMode = false;
            InEditMode = true;
            DeleteButtonMode = false;
            EditButtonMode = false;
            AddButtonMode = false;
            EnableSelection = false;
            // Save starts enabled without waiting for the indexer, which updates the flag when it
            // next checks NameToEdit.
            _nameValid = true;
        }


        /// <summary>
        /// This is to save the edited reporting type to database
        /// </summary>
        /// <param name="param"></param>
        public bool CanExecuteSaveEditCommand(object param)
        {
            return FormIsValid;
        }
        public void ExecuteSaveEditCommand(object param)
        {
            bool reportingTypeExists = false;

            //check if reporting type exists
            var reportingTypes = _enterpriseService.GetReportingTypes();
            // If the type is no longer in the service's list, only a warning is shown and the form
            // stays open; a null or empty list is handled the same way.
            if (reportingTypes != null && reportingTypes.Count > 0)
            {
                //check if reporting type exists
                reportingTypeExists = reportingTypes.Any(rt => rt.Id == GridSelectedItem.ReportingType.Id);
            }

            if (reportingTypeExists)
            {
                //Show warning when changing the frequency and if there are Reporting periods already
                //Reporting periods should not have multiple frequencies
                var isUpdateBlocked = false;
                // The frequency may only change while the type has no reporting periods. If
                // periods exist the whole save is refused, not just the frequency change, and the
                // form stays open.
                if (GridSelectedItemCopy.ReportingType.FrequencyId != SelectedFrequencyToEdit.Id)
                {
                    var reportingPeriods = _enterpriseService.GetReportingPeriods(string.Empty, GridSelectedItem.ReportingType.Id.ToString());
                    if (reportingPeriods.Count > 0)
                    {
                        isUpdateBlocked = true;
                        _messageService.ShowWarning(Resources.ReportingTypeViewModelReportingPeriodsExistMessage);
                    }
                }
                if (!isUpdateBlocked)
                {
                    //get the list of users from the control
                    List<string> userNames = new List<string>();
                    // Copied into a new list so the saved security record does not share the
                    // form's list, which is cleared on the next selection.
                    UserGroupsToEditCollection.ForEach(user =>
                    {
                        userNames.Add(user);
                    });

                    //build the edited reporting type
                    var editedReportingType = new ReportingType()
                    {
                        Id = GridSelectedItem.ReportingType.Id,
                        Name = NameToEdit,
                        FrequencyId = SelectedFrequencyToEdit.Id,
                        NoOfComparitivePeriods = ComparativePeriodNumericUpDownEdit,
                        WorkflowId = SelectedWorkflowToEdit.Id,
                        XbrlOutput = IsCheckedXbrlOutputEdit

                    };
                    ReportingTypeSecurity reportingTypeSecurity =
                           new ReportingTypeSecurity()
                           {
                               ReportingTypeId = GridSelectedItem.ReportingType.Id,
                               UserOrUserGroupNames = userNames
                           };

                    // Built with the enum name, as on the add path, so the selection handler can
                    // match it back to a DeadLineTypeEnum member.
                    MilestoneSetting deadline = new MilestoneSetting()
                    {
                        IsDeletable = false,
                        Value = DeadlineNumericUpDownEdit,
                        ReportingTypeId = GridSelectedItem.ReportingType.Id,
                        Name = SelectedDeadlineToEdit.ToString()
                    };
                    // A null or false result both count as failure and leave the form open in Edit
                    // mode.
                    bool? editResult = _enterpriseService.UpdateReportingType(editedReportingType, reportingTypeSecurity, deadline);

                    if (editResult != null && editResult == true)
                    {
                        // The row is found through the sorted copy but is the same instance held
                        // in _reportingTypes, so the field updates below change the cached row in
                        // place.
                        var pickedFromCollection = ReportingTypes.Where(reTy => reTy.ReportingType.Id == GridSelectedItem.ReportingType.Id).First();
                        pickedFromCollection.ReportingType.Name = NameToEdit;
                        pickedFromCollection.ReportingType.FrequencyId = SelectedFrequencyToEdit.Id;
                        pickedFromCollection.ReportingType.NoOfComparitivePeriods = ComparativePeriodNumericUpDownEdit;
                        pickedFromCollection.ReportingType.WorkflowId = SelectedWorkflowToEdit.Id;
                        pickedFromCollection.ReportingType.XbrlOutput = IsCheckedXbrlOutputEdit;
                        GridSelectedItem.ReportingType = pickedFromCollection.ReportingType;
                        // All cached entries for this type's Id are removed before the new
                        // deadline is added, leaving exactly one entry for the type.
                        _mileStoneSettings.RemoveAll(ms => ms.ReportingTypeId == deadline.ReportingTypeId);
                        _mileStoneSettings.Add(deadline);

                        // Back to browse mode, with the Edit form still visible and showing the
                        // saved values; the security cache is left alone because the next
                        // selection refetches it.
                        InEditMode = false;
                        InAddMode = false;
                        EditButtonMode = true;
                        AddButtonMode = true;
                        DeleteButtonMode = true;
                        EnableSelection = true;
                        _changesMade = true;
                    }
                    else
                    {
                        _messageService.ShowError(Resources.ReportingTypeViewModelErrorWhenUpdatingReportingType);
                    }
                }
            }
            else
            {
                _messageService.ShowWarning(Resources.ReportingTypeViewModelReportingTypeDeletedByAnotherUserMessage);
            }
        }


        /// <summary>
        /// This is to cancel the editing of selected reporting type
        /// </summary>
        /// <param name="param"></param>
        public bool CanExecuteCancelEditCommand(object param)
        {
            return true;
        }
        public void ExecuteCancelEditCommand(object param)
        {
            // Reselecting the listed row goes through the GridSelectedItem setter. That reloads
            // every Edit form field from the row's saved values, which discards anything typed
            // since ExecuteEditCommand.
            GridSelectedItem = _reportingTypes.First(rt => rt.ReportingType.Id == GridSelectedItemCopy.ReportingType.Id);
            EnableSelection = true;
            InEditMode = false;
            InAddMode = false;
            EditButtonMode = true;
            AddButtonMode = true;
            DeleteButtonMode = true;
        }

        /// <summary>
        /// Initialise the reporting type view model
        /// </summary>
        internal void Initialise()
        {

            // A new backing collection is created on each call, including refresh, so rows from an
            // earlier load are dropped and every row view model is new.
            _reportingTypes = new ObservableCollection<ReportingTypeRowViewModel>();
            _enterpriseService.GetReportingTypes().ToList().ForEach(ch =>
            {
                _reportingTypes.Add(new ReportingTypeRowViewModel(this) { ReportingType = ch });
            });
            OnPropertyChanged("ReportingTypes");

            // Securities and milestones are cached here for lookups when a row is selected.
            // Securities are refetched on each selection, but milestones are only updated locally
            // after an add or an edit.
            _reportingTypeSecurities = new List<ReportingTypeSecurity>();
            _reportingTypeSecurities.AddRange(_enterpriseService.GetReportingTypeSecurities());

            _mileStoneSettings = new List<MilestoneSetting>();
            _mileStoneSettings.AddRange(_enterpriseService.GetMilestoneSettings());



            // Workflows, frequencies and milestones must be loaded before the row is selected at
            // the end, because the selection handler looks each of them up with First.
            _workflows = new List<Workflow>();
            _workflows.AddRange(_enterpriseService.GetWorkflows());
            OnPropertyChanged("Workflows");

            SelectedWorkflowToAdd = _workflows.Count > 0 ? _workflows.First() : null;

            _frequencies = new List<Frequency>();
            _frequencies.AddRange(_enterpriseService.GetFrequencies());
            OnPropertyChanged("Frequencies");

            // Same Value 12 default as ResetAddForm; First throws if none of the loaded
            // frequencies has that value.
            SelectedFrequencyToAdd = _frequencies.Where(freq => freq.Value == 12).First();

            Deadlines = EnumHelper.AsList<DeadLineTypeEnum>();
            SelectedDeadlineToAdd = DeadLineTypeEnum.Days;
            DeadlineNumericUpDownAdd = 1;

            // Selecting the alphabetically first row refills the Edit form; with no rows nothing
            // is selected and the Edit fields keep their earlier values.
            if (ReportingTypes != null && ReportingTypes.Count > 0)
            {
                GridSelectedItem = ReportingTypes[0];
            }

        }

        #region Overriden properties from view model
        protected override void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            // Extra work for some names runs before the base notification, so a listener to
            // GridSelectedItem sees the Edit fields already refilled. Setting those fields calls
            // back into this method under their own names, which fall straight through to the
            // base.
            switch (e.PropertyName)
            {
                // The joined string properties are computed on read, so each list notification
                // also raises its string.
                case "UserGroupsToEditCollection":
                    OnPropertyChanged("UserGroupsToEdit");
                    break;
                case "UserGroupsToAddCollection":
                    OnPropertyChanged("UserGroupsToAdd");
                    break;
                case "GridSelectedItem":
                    if (GridSelectedItem != null)
                    {
                        // Every lookup below uses First and throws if the row has no matching
                        // frequency, workflow, milestone or deadline name, so those caches must
                        // hold entries for every listed type.
                        var selectedReportingType = _gridSelectedItem.ReportingType;
                        NameToEdit = selectedReportingType.Name;

                        SelectedFrequencyToEdit = _frequencies.Where(freq => freq.Id == selectedReportingType.FrequencyId).First();

                        ComparativePeriodNumericUpDownEdit = selectedReportingType.NoOfComparitivePeriods;

                        IsCheckedXbrlOutputEdit = selectedReportingType.XbrlOutput;

                        SelectedWorkflowToEdit = Workflows.Where(wf => wf.Id == selectedReportingType.WorkflowId).First();

                        var deadline = MilestoneSettings.Where(ms => ms.ReportingTypeId == selectedReportingType.Id).First();
                        // The milestone Name is matched to an enum member by name: a Name of
                        // "Months" selects Months, and a Name that matches no member throws.
                        SelectedDeadlineToEdit = EnumHelper.AsList<DeadLineTypeEnum>().Where(deadl => deadl.ToString() == deadline.Name).First();
                        DeadlineNumericUpDownEdit = deadline.Value;

                        // The user list is cleared in place, then filled from a fresh service read
                        // of all securities. Every security whose ReportingTypeId matches adds its
                        // names, so two records for one type end up in a single list.
                        UserGroupsToEditCollection.Clear();
                        var usersOrGroups = new List<string>();
                        _reportingTypeSecurities.Clear();
                        _reportingTypeSecurities.AddRange(_enterpriseService.GetReportingTypeSecurities());
                        OnPropertyChanged("ReportingTypeSecurities");
                        _reportingTypeSecurities.Where(sec => sec.ReportingTypeId == selectedReportingType.Id).ToList().ForEach(sec =>
                        {
                            usersOrGroups.AddRange(sec.UserOrUserGroupNames);
                        });

                        if (usersOrGroups != null && usersOrGroups.Count > 0)
                        {
                            usersOrGroups.ToList().ForEach(gp => _userGroupsToEditCollection.Add(gp));
                        }
                        // Raised even when nothing was added, so the joined UserGroupsToEdit text
                        // is cleared for a type with no users.
                        OnPropertyChanged("UserGroupsToEditCollection");
                    }
                    break;



            }
            base.OnPropertyChanged(e);
        }
        #endregion

        #region overriden function for IDataErrorInfo
        public string Error
        {
            // Returns null, so only the per-property indexer reports errors.
            get { return null; }
        }
        public string this[string propertyName]
        {
            get
            {
                string returnString = string.Empty;
                // A name is checked only while its own form is open, and each check sets
                // _nameValid to true before testing, so the flag follows the last name checked.
                // Other properties, and the name fields outside their mode, get an empty string,
                // meaning no error.
                if (InAddMode && propertyName == "NameToAdd")
                {
                    _nameValid = true;
                    if (string.IsNullOrEmpty(NameToAdd))
                    {
                        returnString = Resources.ReportingTypeViewModelErrorNameEmpty;
                        _nameValid = false;
                    }
                    else if (ReportingTypes.Any(org => org.Name.ToLower() == NameToAdd.ToLower()))
                    {
                        // The duplicate check ignores case and uses the cached rows, so adding
                        // "budget" while "Budget" is listed fails here.
                        returnString = Resources.ReportingTypeViewModelErrorNameAlreadyExists;
                        _nameValid = false;
                    }
                }
                if (InEditMode && propertyName == "NameToEdit")
                {
                    _nameValid = true;
                    if (string.IsNullOrEmpty(NameToEdit))
                    {
                        returnString = Resources.ReportingTypeViewModelErrorNameEmpty;
                        _nameValid = false;
                    }
                    else if (ReportingTypes.Any(rtVm => rtVm.Name.ToLower() == NameToEdit.ToLower() && rtVm.ReportingType.Id != _gridSelectedItem.ReportingType.Id))
                    {
                        // The row being edited is excluded by Id, so keeping its own name, or
                        // changing only its case, passes.
                        returnString = Resources.ReportingTypeViewModelErrorNameAlreadyExists;
                        _nameValid = false;
                    }
                }
                return returnString;
            }
        }
        #endregion

        /// <summary>
        /// Members are stored by name as the milestone Name and matched back by name, so renaming
        /// one stops stored milestones from matching; by declaration order Days is 0, Weeks 1 and
        /// Months 2.
        /// </summary>
        public enum DeadLineTypeEnum : int
        {
            Days,
            Weeks,
            Months
        }

    }
}

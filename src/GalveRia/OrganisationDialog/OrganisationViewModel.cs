/*
 * Backs a WPF dialog for maintaining organisations: listing them, adding, editing and deleting
 * one, and assigning reporting types and user groups to each. Initialise loads organisations and
 * reporting types from the enterprise service. Selecting a grid row then pulls that organisation's
 * name, security groups and reporting-type links into the edit lists through the OnPropertyChanged
 * override. Add and edit are exclusive modes held in InAddMode and InEditMode, which gate the
 * commands' CanExecute checks and the IDataErrorInfo checks. The indexer sets the two validity
 * flags behind FormIsValid, which enables saving; saves run on a thread-pool thread through a
 * delegate's BeginInvoke and finish in EndSaveOrganisation.
 */
using IMessageService = Services.Application.Contracts.MessageService.IMessageService;
using DelegateCommand = Common.ViewModelInfrastructure.DelegateCommand;
using Common.ViewModelInfrastructure;
using GalveRia.UIControls;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Data;
using Unity;
using Kent.Boogaart.HelperTrinity.Extensions;
using System.Collections.ObjectModel;
using Telerik.Windows.Controls;
using System.Windows;
using System.Windows.Threading;
using System.Threading;
using System.Runtime.InteropServices;

namespace GalveRia.OrganisationDialog
{
    /// <summary>
    /// Implements IDataErrorInfo so bindings can ask for per-property errors. The indexer also
    /// updates the validity flags as a side effect, so validation state depends on which bound
    /// properties the view has asked about.
    /// </summary>
    public class OrganisationViewModel : Common.ViewModelInfrastructure.ViewModel, IDataErrorInfo
    {
        #region Fields and Constructor

        private Unity.IUnityContainer _container;

        // Services
        private Services.EnterpriseWindowsService _enterpriseService;

        private IMessageService _messageService;

        // Local instances of services.
        private ApplicationMenuViewModel _avm;

        /// <summary>
        /// Set by the IDataErrorInfo indexer, by entering a mode and by the save path. Together
        /// they form FormIsValid, so the save commands are enabled only when both are true.
        /// </summary>
        private bool _nameValid;
        private bool _reportingTypeValid;
        /// <summary>
        /// Exposed read-only as AnyChangesMade. It is set after a successful add, edit or delete
        /// and after the user-group dialog, and is not cleared again after the constructor.
        /// </summary>
        private bool _changesMade;

        // Radlistbox handles
        private RadListBox _leftReportingTypesAddRadListBox;
        /// <summary>
        /// Handles to the view's left list boxes, which hold the reporting types not yet assigned.
        /// The move-right commands read their SelectedItems directly, and while a handle is null
        /// its command stays disabled.
        /// </summary>
        private RadListBox _leftReportingTypesEditRadListBox;

        private bool _isWorking;
        private string _busyMessage;

        /// <summary>
        /// The unsorted backing list. The Organisations getter hands out a sorted copy, so adds and
        /// removals that must last go through this field.
        /// </summary>
        private ObservableCollection<Enterprise.ServiceData.Organisation> _organisations;
        private ObservableCollection<Enterprise.ServiceData.ReportingType> _reportingTypes;
        /// <summary>
        /// Setting this through GridSelectedItem triggers the GridSelectedItem case of
        /// OnPropertyChanged, which reloads all edit-page data from the service.
        /// </summary>
        private Enterprise.ServiceData.Organisation _gridSelectedItem;

        /// <summary>
        /// Holds the selection at the moment edit starts, so cancel can set it back.
        /// </summary>
        private Enterprise.ServiceData.Organisation _gridSelectedItemCopy;

        /// <summary>
        /// Bound flags for grid selection and the three action buttons. They are cleared on
        /// entering add or edit and set again on cancel or a successful save.
        /// </summary>
        private bool _enableSelection;
        private bool _deleteButtonMode;
        private bool _editButtonMode;
        private bool _addButtonMode;

        /// <summary>
        /// Only one of the two can be true at a time: each path that sets one to true sets the
        /// other to false.
        /// </summary>
        private bool _inEditMode;
        private bool _inAddMode;

        /// <summary>
        /// The constructor sets only the add panel to Collapsed, so the edit panel starts at the
        /// Visibility default, which is Visible.
        /// </summary>
        private Visibility _addvisibilityy;
        private Visibility _editvisibilityy;

        // Add page variables
        private List<string> _userGroupsToAddCollection;

        private string _nameAdd;
        /// <summary>
        /// Add page lists: the left list of unassigned types, shown sorted by name through this
        /// view source, and the right list of types chosen for the new organisation.
        /// </summary>
        private CollectionViewSource _addReportingTypesAddListView;
        private ObservableCollection<Enterprise.ServiceData.ReportingType> _addReportingTypesAddList;
        private ObservableCollection<Enterprise.ServiceData.ReportingType> _addReportingTypesSelectedList;
        /// <summary>
        /// Item picked in the right-hand add list, which the move-left command sends back.
        /// </summary>
        private Enterprise.ServiceData.ReportingType _addSelectedReportingTypeFromSelectedList;

        // Edit page variables
        private string _nameEdit;

        private List<string> _userGroupsToEditCollection;
        /// <summary>
        /// Edit page counterparts of the add page lists, filled whenever the grid selection
        /// changes.
        /// </summary>
        private CollectionViewSource _editReportingTypesAddListView;
        private ObservableCollection<Enterprise.ServiceData.ReportingType> _editReportingTypesAddList;
        private ObservableCollection<Enterprise.ServiceData.ReportingType> _editReportingTypesSelectedList;
        private Enterprise.ServiceData.ReportingType _editSelectedReportingTypeFromSelectedList;

        // Finished. For closing the window.
        public event EventHandler<EventArgs> RequestClose;

        #region views for the RadListBoxes

        public RadListBox LeftReportingTypesAddRadListBox
        {
            get { return _leftReportingTypesAddRadListBox; }
            set
            {
                _leftReportingTypesAddRadListBox = value;
                OnPropertyChanged("LeftReportingTypesAddRadListBox");
            }
        }

        public RadListBox LeftReportingTypesEditRadListBox
        {
            get { return _leftReportingTypesEditRadListBox; }
            set
            {
                _leftReportingTypesEditRadListBox = value;
                OnPropertyChanged("LeftReportingTypesEditRadListBox");
            }
        }

        #endregion views for the RadListBoxes

        #region Setters and Getters

        public bool IsWorking
        {
            get { return _isWorking; }
            set
            {
                _isWorking = value;
                OnPropertyChanged("IsWorking");
            }
        }

        /// <summary>
        /// A constant 100 ms span, built fresh on each read and exposed for binding.
        /// </summary>
        public TimeSpan DisplayAfter
        {
            get
            {
                return TimeSpan.FromMilliseconds(100);
            }
        }

        public string BusyMessage
        {
            get { return _busyMessage; }
            set
            {
                _busyMessage = value;
                OnPropertyChanged("BusyMessage");
            }
        }

        public bool AnyChangesMade
        {
            get { return _changesMade; }
        }

        /// <summary>
        /// True only after the indexer, or ExecuteEditCommand, has passed both the name and the
        /// reporting types. Its change notice is raised only by the indexer and the save path.
        /// </summary>
        public bool FormIsValid
        {
            get { return _nameValid && _reportingTypeValid; }
        }

        public ObservableCollection<Enterprise.ServiceData.Organisation> Organisations
        {
            get
            {
                // Builds a new collection ordered by Name on every read, holding the same item
                // references. Index 0 is therefore the alphabetically first organisation, and
                // adding to or removing from the result leaves _organisations untouched. The LINQ
                // query throws while _organisations is null, that is, before Initialise has run.
                ObservableCollection<Enterprise.ServiceData.Organisation> sortedOrganisations = new ObservableCollection<Enterprise.ServiceData.Organisation>();
                foreach (Enterprise.ServiceData.Organisation organisation in (from organisation in _organisations orderby organisation.Name select organisation).ToList())
                    sortedOrganisations.Add(organisation);

                return sortedOrganisations;
            }

            set
            {
                _organisations = value;
                OnPropertyChanged("Organisations");
            }
        }

        public ObservableCollection<Enterprise.ServiceData.ReportingType> ReportingTypes
        {
            get { return _reportingTypes; }

            set
            {
                _reportingTypes = value;
                OnPropertyChanged("ReportingTypes");
            }
        }

        public Enterprise.ServiceData.Organisation GridSelectedItem
        {
            get { return _gridSelectedItem; }
            set
            {
                _gridSelectedItem = value;
                OnPropertyChanged("GridSelectedItem");
            }
        }

        public Enterprise.ServiceData.Organisation GridSelectedItemCopy
        {
            get { return _gridSelectedItemCopy; }
            set
            {
                _gridSelectedItemCopy = value;
                OnPropertyChanged("GridSelectedItemCopy");
            }
        }

        public bool EnableSelection
        {
            get { return _enableSelection; }
            set
            {
                _enableSelection = value;
                OnPropertyChanged("EnableSelection");
            }
        }

        public bool DeleteButtonMode
        {
            get { return _deleteButtonMode; }
            set
            {
                _deleteButtonMode = value;
                OnPropertyChanged("DeleteButtonMode");
            }
        }

        public bool EditButtonMode
        {
            get { return _editButtonMode; }
            set
            {
                _editButtonMode = value;
                OnPropertyChanged("EditButtonMode");
            }
        }

        public bool AddButtonMode
        {
            get { return _addButtonMode; }
            set
            {
                _addButtonMode = value;
                OnPropertyChanged("AddButtonMode");
            }
        }

        public bool InEditMode
        {
            get { return _inEditMode; }
            set
            {
                _inEditMode = value;
                OnPropertyChanged("InEditMode");
            }
        }

        public bool InAddMode
        {
            get { return _inAddMode; }
            set
            {
                _inAddMode = value;
                OnPropertyChanged("InAddMode");
            }
        }

        public Visibility AddVisibilityy
        {
            get { return _addvisibilityy; }
            set
            {
                _addvisibilityy = value;
                OnPropertyChanged("AddVisibilityy");
            }
        }

        public Visibility EditVisibilityy
        {
            get { return _editvisibilityy; }
            set
            {
                _editvisibilityy = value;
                OnPropertyChanged("EditVisibilityy");
            }
        }

        public List<string> UserGroupsToAddCollection
        {
            get { return _userGroupsToAddCollection; }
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
                // Joins the add-page groups into one comma-separated string. For ["G1", "G2",
                // "G3"] it starts with G1, skips the first element in the loop and appends the
                // rest, giving "G1, G2, G3". A null or empty list gives an empty string. The
                // override refreshes this string whenever UserGroupsToAddCollection is announced.
                string returnValue = string.Empty;

                if (UserGroupsToAddCollection != null && UserGroupsToAddCollection.Count > 0)
                {
                    returnValue = UserGroupsToAddCollection[0];

                    bool skipOnce = true;
                    UserGroupsToAddCollection.ToList().ForEach(inf =>
                    {
                        if (!skipOnce)
                            returnValue = string.Format("{0}, {1}", returnValue, inf);
                        skipOnce = false;
                    });
                }

                return returnValue;
            }
        }

        public string NameToAdd
        {
            get { return _nameAdd; }
            set
            {
                // Trimmed on set, so leading and trailing spaces never reach validation or the
                // saved name; the value must not be null because Trim is called on it.
                _nameAdd = value.Trim();
                OnPropertyChanged("NameToAdd");
            }
        }

        public CollectionViewSource AddReportingTypesAddListView
        {
            get { return _addReportingTypesAddListView; }
            set
            {
                _addReportingTypesAddListView = value;
                OnPropertyChanged("AddReportingTypesAddListView");
            }
        }

        public ObservableCollection<Enterprise.ServiceData.ReportingType> AddReportingTypesAddList
        {
            get { return _addReportingTypesAddList; }
            set
            {
                _addReportingTypesAddList = value;
                OnPropertyChanged("AddReportingTypesAddList");
            }
        }

        public ObservableCollection<Enterprise.ServiceData.ReportingType> AddReportingTypesSelectedList
        {
            get { return _addReportingTypesSelectedList; }
            set
            {
                _addReportingTypesSelectedList = value;
                OnPropertyChanged("AddReportingTypesSelectedList");
            }
        }

        public Enterprise.ServiceData.ReportingType AddSelectedReportingTypeFromSelectedList
        {
            get { return _addSelectedReportingTypeFromSelectedList; }
            set
            {
                _addSelectedReportingTypeFromSelectedList = value;
                OnPropertyChanged("AddSelectedReportingTypeFromSelectedList");
            }
        }

        public string NameToEdit
        {
            get { return _nameEdit; }
            set
            {
                // Also trimmed. OnPropertyChanged sets it from the selected organisation's name.
                _nameEdit = value.Trim();
                OnPropertyChanged("NameToEdit");
            }
        }

        public List<string> UserGroupsToEditCollection
        {
            get { return _userGroupsToEditCollection; }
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
                // Same joining as UserGroupsToAdd, applied to the edit-page groups.
                string returnValue = string.Empty;

                if (UserGroupsToEditCollection != null && UserGroupsToEditCollection.Count > 0)
                {
                    returnValue = UserGroupsToEditCollection[0];

                    bool skipOnce = true;
                    UserGroupsToEditCollection.ToList().ForEach(inf =>
                    {
                        if (!skipOnce)
                            returnValue = string.Format("{0}, {1}", returnValue, inf);
                        skipOnce = false;
                    });
                }

                return returnValue;
            }
        }

        public CollectionViewSource EditReportingTypesAddListView
        {
            get { return _editReportingTypesAddListView; }
            set
            {
                _editReportingTypesAddListView = value;
                OnPropertyChanged("EditReportingTypesAddListView");
            }
        }

        public ObservableCollection<Enterprise.ServiceData.ReportingType> EditReportingTypesAddList
        {
            get { return _editReportingTypesAddList; }
            set
            {
                _editReportingTypesAddList = value;
                OnPropertyChanged("EditReportingTypesAddList");
            }
        }

        public ObservableCollection<Enterprise.ServiceData.ReportingType> EditReportingTypesSelectedList
        {
            get { return _editReportingTypesSelectedList; }
            set
            {
                _editReportingTypesSelectedList = value;
                OnPropertyChanged("EditReportingTypesSelectedList");
            }
        }

        public Enterprise.ServiceData.ReportingType EditSelectedReportingTypeFromSelectedList
        {
            get { return _editSelectedReportingTypeFromSelectedList; }
            set
            {
                _editSelectedReportingTypeFromSelectedList = value;
                OnPropertyChanged("EditSelectedReportingTypeFromSelectedList");
            }
        }

        #endregion Setters and Getters

        #region Commands

        public System.Windows.Input.ICommand AddCommand { get; set; }

        public System.Windows.Input.ICommand EditCommand { get; set; }

        public System.Windows.Input.ICommand DeleteCommand { get; set; }

        public System.Windows.Input.ICommand CloseCommand { get; set; }

        public System.Windows.Input.ICommand SaveAddCommand { get; set; }

        public System.Windows.Input.ICommand CancelAddCommand { get; set; }

        public System.Windows.Input.ICommand SaveEditCommand { get; set; }

        public System.Windows.Input.ICommand CancelEditCommand { get; set; }

        public System.Windows.Input.ICommand AddReportingTypeToRightCommand { get; set; }

        public System.Windows.Input.ICommand AddReportingTypeToLeftCommand { get; set; }

        public System.Windows.Input.ICommand EditAddReportingTypeToRightCommand { get; set; }

        public System.Windows.Input.ICommand EditAddReportingTypeToLeftCommand { get; set; }

        public System.Windows.Input.ICommand ShowUserGroupsDialogCommand { get; set; }

        public System.Windows.Input.ICommand RefreshCommand { get; private set; }

        /// <summary>
        /// Sets up the idle state: no mode, all buttons and selection enabled, and empty group
        /// lists and view sources. Loading data is left to Initialise, which must run before
        /// Organisations or ReportingTypes are read.
        /// </summary>
        public OrganisationViewModel(Unity.IUnityContainer container,
                Services.EnterpriseWindowsService enterpriseService,
                Services.Application.Contracts.MessageService.IMessageService msgService,
                ApplicationMenuViewModel avm)
        {
            _container = container;
            _enterpriseService = enterpriseService;
            _messageService = msgService;
            _avm = avm;

            AddVisibilityy = Visibility.Collapsed;
            EnableSelection = true;
            InAddMode = false;
            InEditMode = false;
            DeleteButtonMode = true;
            AddButtonMode = true;
            EditButtonMode = true;

            // Collection to store the user assignments in.
            UserGroupsToAddCollection = new List<string>();
            UserGroupsToEditCollection = new List<string>();

            // Create the views for the lists
            AddReportingTypesAddListView = new CollectionViewSource();
            EditReportingTypesAddListView = new CollectionViewSource();

            _changesMade = false;
            BusyMessage = GalveRia.Properties.Resources.OrganisationViewModelSavingBusyMessage;
            IsWorking = false;

            EditCommand = new DelegateCommand(this.ExecuteEditCommand, this.CanExecuteEditCommand);
            SaveEditCommand = new DelegateCommand(this.ExecuteSaveEditCommand, this.CanExecuteSaveEditCommand);
            CancelEditCommand = new DelegateCommand(this.ExecuteCancelEditCommand, this.CanExecuteCancelEditCommand);
            AddCommand = new DelegateCommand(this.ExecuteAddCommand, this.CanExecuteAddCommand);
            SaveAddCommand = new DelegateCommand(this.ExecuteSaveAddCommand, this.CanExecuteSaveAddCommand);
            CancelAddCommand = new DelegateCommand(this.ExecuteCancelAddCommand, this.CanExecuteCancelAddCommand);
            DeleteCommand = new DelegateCommand(this.ExecuteDeleteCommand, this.CanExecuteDeleteCommand);
            CloseCommand = new DelegateCommand(this.ExecuteCloseCommand, this.CanExecuteCloseCommand);
            AddReportingTypeToRightCommand = new DelegateCommand(this.ExecuteAddReportingTypeToRightCommand, this.CanExecuteAddReportingTypeToRightCommand);
            AddReportingTypeToLeftCommand = new DelegateCommand(this.ExecuteAddReportingTypeToLeftCommand, this.CanExecuteAddReportingTypeToLeftCommand);
            EditAddReportingTypeToRightCommand = new DelegateCommand(this.ExecuteEditAddReportingTypeToRightCommand, this.CanExecuteEditAddReportingTypeToRightCommand);
            EditAddReportingTypeToLeftCommand = new DelegateCommand(this.ExecuteEditAddReportingTypeToLeftCommand, this.CanExecuteEditAddReportingTypeToLeftCommand);
            ShowUserGroupsDialogCommand = new DelegateCommand(this.ExecuteShowUserGroupsDialogCommand, this.CanExecuteShowUserGroupsDialogCommand);

            RefreshCommand = new DelegateCommand(this.ExecuteRefreshCommand, this.CanExecuteRefreshCommand);
        }

        private bool CanExecuteRefreshCommand(System.Object parameter)
        {
            return true;
        }

        /// <summary>
        /// Leaves any open add or edit form through its cancel path first, then reloads everything
        /// from the service. Initialise replaces both backing collections and reselects the first
        /// organisation.
        /// </summary>
        public void ExecuteRefreshCommand(System.Object parameter)
        {
            if (InAddMode)
                ExecuteCancelAddCommand(null);

            if (InEditMode)
                ExecuteCancelEditCommand(null);

            Initialise();
        }

        public bool CanExecuteShowUserGroupsDialogCommand(Object parameter)
        {
            return true;
        }

        /// <summary>
        /// Opens the user assignment dialog with the current mode's groups and replaces that list's
        /// contents in place, keeping the same list instance. It then raises the notice that also
        /// refreshes the joined display string. AnyChangesMade is set whether or not a mode is
        /// active.
        /// </summary>
        public void ExecuteShowUserGroupsDialogCommand(Object parameter)
        {
            if (InEditMode)
            {
                List<string> usergp = _avm.ShowUserAssignmentDialog(UserGroupsToEditCollection);

                UserGroupsToEditCollection.Clear();
                UserGroupsToEditCollection.AddRange(usergp);
                OnPropertyChanged("UserGroupsToEditCollection");
            }

            if (InAddMode)
            {
                List<string> usergp = _avm.ShowUserAssignmentDialog(UserGroupsToAddCollection);

                UserGroupsToAddCollection.Clear();
                UserGroupsToAddCollection.AddRange(usergp);
                OnPropertyChanged("UserGroupsToAddCollection");
            }

            _changesMade = true;
        }

        public bool CanExecuteAddReportingTypeToRightCommand(Object parameter)
        {
            // Enabled only when the left add list box handle exists and has at least one selected
            // item.
            return LeftReportingTypesAddRadListBox != null && LeftReportingTypesAddRadListBox.SelectedItems.Count > 0;
        }

        public void ExecuteAddReportingTypeToRightCommand(Object parameter)
        {
            // Takes a copy of the selection first, so moving items between the lists cannot change
            // the sequence being enumerated. Each type is added to the chosen list and removed
            // from the unassigned list.
            List<Enterprise.ServiceData.ReportingType> myCollection = new List<Enterprise.ServiceData.ReportingType>();
            myCollection.AddRange(LeftReportingTypesAddRadListBox.SelectedItems.Cast<Enterprise.ServiceData.ReportingType>());

            foreach (Enterprise.ServiceData.ReportingType rt in myCollection)
            {
                _addReportingTypesSelectedList.Add(rt);
                _addReportingTypesAddList.Remove(rt);
            }

            // Raising both names lets bound validation re-query the indexer for the chosen list.
            // Through the override it also rebinds and re-sorts the left view.
            OnPropertyChanged("AddReportingTypesSelectedList");
            OnPropertyChanged("AddReportingTypesAddList");
        }

        public bool CanExecuteAddReportingTypeToLeftCommand(Object parameter)
        {
            return AddSelectedReportingTypeFromSelectedList != null;
        }

        public void ExecuteAddReportingTypeToLeftCommand(Object parameter)
        {
            // Moves the single item picked in the right-hand list back to the unassigned list.
            _addReportingTypesAddList.Add(AddSelectedReportingTypeFromSelectedList);
            _addReportingTypesSelectedList.Remove(AddSelectedReportingTypeFromSelectedList);

            OnPropertyChanged("AddReportingTypesSelectedList");
            OnPropertyChanged("AddReportingTypesAddList");
        }

        public bool CanExecuteEditAddReportingTypeToRightCommand(Object parameter)
        {
            return LeftReportingTypesEditRadListBox != null && LeftReportingTypesEditRadListBox.SelectedItems.Count > 0;
        }

        public void ExecuteEditAddReportingTypeToRightCommand(Object parameter)
        {
            List<Enterprise.ServiceData.ReportingType> myCollection = new List<Enterprise.ServiceData.ReportingType>();
            // Edit page counterpart of the add move-right: the selection is copied first, then
            // each type moves from the unassigned edit list to the chosen edit list.
            myCollection.AddRange(LeftReportingTypesEditRadListBox.SelectedItems.Cast<Enterprise.ServiceData.ReportingType>());

            foreach (Enterprise.ServiceData.ReportingType rt in myCollection)
            {
                _editReportingTypesSelectedList.Add(rt);
                _editReportingTypesAddList.Remove(rt);
            }

            OnPropertyChanged("EditReportingTypesSelectedList");
            OnPropertyChanged("EditReportingTypesAddList");
        }

        public bool CanExecuteEditAddReportingTypeToLeftCommand(Object parameter)
        {
            return EditSelectedReportingTypeFromSelectedList != null;
        }

        public void ExecuteEditAddReportingTypeToLeftCommand(Object parameter)
        {
            // Moves the single item picked in the chosen edit list back to the unassigned edit
            // list.
            _editReportingTypesAddList.Add(EditSelectedReportingTypeFromSelectedList);
            _editReportingTypesSelectedList.Remove(EditSelectedReportingTypeFromSelectedList);

            OnPropertyChanged("EditReportingTypesSelectedList");
            OnPropertyChanged("EditReportingTypesAddList");
        }

        public bool CanExecuteCloseCommand(object param)
        {
            // The dialog can close only when no add or edit form is open.
            return !InAddMode && !InEditMode;
        }

        public void ExecuteCloseCommand(object param)
        {
            RequestClose.Raise(this, new EventArgs());
        }

        public bool CanExecuteAddCommand(object param)
        {
            return !InAddMode && !InEditMode;
        }

        /// <summary>
        /// Switches to add mode: it shows the add panel, hides the edit panel, and locks the grid
        /// and buttons. It then resets the form, which also clears both validity flags, so save
        /// starts disabled.
        /// </summary>
        public void ExecuteAddCommand(object param)
        {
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

        public bool CanExecuteSaveAddCommand(object param)
        {
            // Doing this to force recheck as this method is not called when our enabled property is set.
            System.Windows.Input.CommandManager.InvalidateRequerySuggested();
            // FormIsValid is true only when the indexer has passed both the name and the reporting
            // types.
            return this.FormIsValid;
        }

        /// <summary>
        /// FormIsValid is set false here and back to true when the save ends. BeginInvoke returns
        /// at once, so the save itself continues on a worker thread after this method ends.
        /// </summary>
        public void ExecuteSaveAddCommand(object param)
        {
            // This keeps the save command disabled for the whole save, so repeated clicks cannot
            // start a second one.
            _nameValid = false;
            OnPropertyChanged("FormIsValid");

            // BeginSaveOrganisation runs on a thread-pool thread and EndSaveOrganisation is its
            // completion callback. The async state argument is passed as null.
            new OrganisationSaver(BeginSaveOrganisation).BeginInvoke(EndSaveOrganisation, null);
        }

        public bool CanExecuteCancelAddCommand(object param)
        {
            return true;
        }

        public void ExecuteCancelAddCommand(object param)
        {
            // Leaves add mode without saving: it clears the name and the chosen types. It then
            // reselects the alphabetically first organisation, which reloads the edit lists, or
            // hides the edit panel when there are no organisations.
            AddVisibilityy = Visibility.Collapsed;
            EditVisibilityy = Visibility.Visible;
            EnableSelection = true;

            InAddMode = false;
            InEditMode = false;

            NameToAdd = "";
            AddReportingTypesSelectedList.Clear();

            if (Organisations.Count > 0)
                GridSelectedItem = Organisations[0];
            else
                EditVisibilityy = Visibility.Collapsed;

            EditButtonMode = true;
            AddButtonMode = true;
            DeleteButtonMode = true;
        }

        public bool CanExecuteDeleteCommand(object param)
        {
            // Enabled when at least one organisation exists and one is selected.
            return this.Organisations != null && this.Organisations.Count > 0 && this.GridSelectedItem != null;
        }

        public void ExecuteDeleteCommand(object param)
        {
            // Asks for confirmation; any answer other than OK ends here with nothing changed.
            if (_messageService.ShowWarningQuestion(GalveRia.Properties.Resources.OrganisationViewModelAreYouSureDeleteMessage, false) != MessageBoxResult.OK)
                return;

            // An organisation missing from the service list is treated as already deleted. The
            // service call is skipped and the result set to true, so the organisation is only
            // dropped from the UI. Otherwise the service marks it deleted and returns a nullable
            // bool, and a null or false result shows an error.
            bool orgExists = _enterpriseService.GetOrganisations().Any(org => org.Id == this.GridSelectedItem.Id);

            bool? result = null;
            if (orgExists)
                result = _enterpriseService.MarkOrganisationDeleted(this.GridSelectedItem.Id, true);
            else
                result = true;

            if (result.HasValue && result == true)
            {
                // Removal goes through the backing field because the Organisations getter returns
                // a fresh copy.
                _changesMade = true;

                // Do deletion from ui
                _organisations.Remove(this.GridSelectedItem);
                OnPropertyChanged("Organisations");

                // Selects the first alphabetical organisation, or null when the list is empty; the
                // new selection reloads the edit page through the override.
                this.GridSelectedItem = this.Organisations.Count > 0 ? this.Organisations[0] : null;

                this.DeleteButtonMode = true;
                this.EditButtonMode = true;
                this.AddButtonMode = true;
            }
            else
                _messageService.ShowError(GalveRia.Properties.Resources.OrganisationViewModelErrorOccurredWhenDeletingOrganisationFromDatabaseMessage);
        }

        public bool CanExecuteEditCommand(object param)
        {
            return this.GridSelectedItem != null && !this.InEditMode && !this.InAddMode;
        }

        public void ExecuteEditCommand(object param)
        {
            // Only the second assignment takes effect: GridSelectedItemCopy ends up referring to
            // the selected organisation itself, which cancel later reselects.
            GridSelectedItemCopy = new Enterprise.ServiceData.Organisation();
            GridSelectedItemCopy = GridSelectedItem;

            AddVisibilityy = Visibility.Collapsed;
            EditVisibilityy = Visibility.Visible;

            InAddMode = false;
            InEditMode = true;

            DeleteButtonMode = false;
            EditButtonMode = false;
            AddButtonMode = false;
            EnableSelection = false;

            // The loaded values start as valid. The indexer clears a flag if the user empties the
            // name, duplicates another organisation's name or removes every reporting type.
            _nameValid = true;
            _reportingTypeValid = true;
        }

        public bool CanExecuteSaveEditCommand(object param)
        {
            // Doing this to force recheck as this method is not called when our enabled property is set.
            System.Windows.Input.CommandManager.InvalidateRequerySuggested();
            return this.FormIsValid;
        }

        public void ExecuteSaveEditCommand(object param)
        {
            // Edit shares the save path with add; SaveOrganisation reads InAddMode and InEditMode
            // to decide what to send to the service.
            _nameValid = false;
            OnPropertyChanged("FormIsValid");

            new OrganisationSaver(BeginSaveOrganisation).BeginInvoke(EndSaveOrganisation, null);
        }

        public bool CanExecuteCancelEditCommand(object param)
        {
            return true;
        }

        public void ExecuteCancelEditCommand(object param)
        {
            // Reselecting the recorded organisation raises GridSelectedItem. That resets the edit
            // page from the organisation and from the service, so changes made on the page are
            // dropped. The panel visibilities are left as they are.
            GridSelectedItem = GridSelectedItemCopy;

            EnableSelection = true;

            InEditMode = false;
            InAddMode = false;

            EditButtonMode = true;
            AddButtonMode = true;
            DeleteButtonMode = true;
        }

        #endregion Commands

        #endregion Fields and Constructor

        #region Private methods

        /// <summary>
        /// Clears the name and both validity flags, fills a new unassigned list with every loaded
        /// reporting type, and starts an empty chosen list and an empty group list. The view source
        /// is bound to the same collection instance, so the items added after the setter runs still
        /// show in it. ReportingTypes must already be loaded by Initialise.
        /// </summary>
        private void ResetAddForm()
        {
            NameToAdd = string.Empty;

            _nameValid = false;
            _reportingTypeValid = false;

            AddReportingTypesAddList = new ObservableCollection<Enterprise.ServiceData.ReportingType>();

            foreach (Enterprise.ServiceData.ReportingType rt in ReportingTypes)
                _addReportingTypesAddList.Add(rt);

            OnPropertyChanged("AddReportingTypesAddListView");

            AddReportingTypesSelectedList = new ObservableCollection<Enterprise.ServiceData.ReportingType>();
            OnPropertyChanged("AddReportingTypesSelectedListView.View");

            UserGroupsToAddCollection = new List<string>();
            OnPropertyChanged("UserGroupsToAddCollection");
        }

        private void BeginSaveOrganisation()
        {
            // We want this busy indicator to show up even if the application thread is stuck on a long running operation
            System.Threading.Thread.Sleep(500);

            // teired services are synchronous, hence the delegate so we can have an async frontend
            RunBusyIndicator();
            // Runs on the worker thread. The busy flag is set through the dispatcher first, then
            // the service calls run here, off the UI thread.
            SaveOrganisation();
        }

        /// <summary>
        /// Chooses the outcome from the two mode flags and a flag checked against the service's
        /// current list. In add mode the flag is true when an organisation already has exactly
        /// NameToAdd (a case-sensitive match), which blocks the insert with a warning. In edit mode
        /// it is true when the selected Id is still present, so the update runs only for an
        /// organisation that still exists. A null or empty list leaves it false.
        /// </summary>
        private void SaveOrganisation()
        {
            bool nameExists = false;
            List<Enterprise.ServiceData.Organisation> allOrgs = _enterpriseService.GetOrganisations();

            // For example, if "North" is stored, adding "North" sets the flag and shows a warning.
            // The name "north" passes this check, although the indexer rejects it earlier when
            // "North" is in the local list.
            if (allOrgs != null && allOrgs.Count > 0)
            {
                if (InAddMode)
                    nameExists = allOrgs.Any(org => org.Name == this.NameToAdd);

                if (InEditMode)
                    nameExists = allOrgs.Any(org => org.Id == this.GridSelectedItem.Id);
            }

            if (InAddMode && !nameExists)
            {
                // Copies the group names and the chosen types into new lists for the service call;
                // with no chosen types, an empty list is sent.
                List<string> userNames = new List<string>();
                UserGroupsToAddCollection.ForEach(user => userNames.Add(user));

                List<Enterprise.ServiceData.ReportingType> selectedRtList = new List<Enterprise.ServiceData.ReportingType>();

                if (AddReportingTypesSelectedList.Count > 0)
                    selectedRtList = AddReportingTypesSelectedList.ToList();

                Enterprise.ServiceData.Organisation newOrg = new Enterprise.ServiceData.Organisation
                {
                    Name = NameToAdd,
                    ReportingTypes = selectedRtList
                };

                // The service returns the new Id, or null on failure. On success the organisation
                // gets that Id, is added to the backing list and selected, and the form returns to
                // the idle state.
                Guid? result = _enterpriseService.AddOrganisation(newOrg, userNames);

                if (result.HasValue)
                {
                    newOrg.Id = (Guid)result;
                    _organisations.Add(newOrg);
                    OnPropertyChanged("Organisations");

                    // The organisation was just added, so the count is above zero and First finds
                    // the item whose Id equals the returned value.
                    this.GridSelectedItem = _organisations.Count() > 0 ? _organisations.ToList().Where(org => org.Id == result).ToList().First() : null;

                    InAddMode = false;
                    InEditMode = false;

                    AddVisibilityy = Visibility.Collapsed;
                    EditVisibilityy = Visibility.Visible;
                    EnableSelection = true;

                    EditButtonMode = true;
                    AddButtonMode = true;
                    DeleteButtonMode = true;

                    _changesMade = true;
                }
                else
                    _messageService.ShowError(GalveRia.Properties.Resources.OrganisationViewModelErrorWhenInsertingOrgansisationIntoDatabaseMessage);
            }

            if (InAddMode && nameExists)
                _messageService.ShowWarning(GalveRia.Properties.Resources.OrganisationViewModelNameHasBeenAddedErrorMessage);

            if (InEditMode && nameExists)
            {
                List<string> userNames = new List<string>();
                UserGroupsToEditCollection.ForEach(user => userNames.Add(user));

                // The update sends the Id and new name, the user and group names as security data,
                // and the Ids of the chosen reporting types as a separate list.
                List<Guid> rtIdList = EditReportingTypesSelectedList.Select(rt => rt.Id).ToList();

                Enterprise.ServiceData.Organisation updateOrg = new Enterprise.ServiceData.Organisation
                {
                    Id = this.GridSelectedItem.Id,
                    Name = NameToEdit
                };

                Enterprise.ServiceData.OrganisationSecurity updateSecurity = new Enterprise.ServiceData.OrganisationSecurity
                {
                    OrgId = this.GridSelectedItem.Id,
                    UserOrUserGroupNames = userNames
                };

                bool? result = _enterpriseService.UpdateOrganisation(updateOrg, updateSecurity, rtIdList);

                if (result.HasValue && result == true)
                {
                    // Organisations returns a copy holding the same references, so renaming the
                    // found item also renames the one in _organisations. Setting GridSelectedItem
                    // then reloads the edit-page data from the service.
                    Enterprise.ServiceData.Organisation org = Organisations.Where(o => o.Id == this.GridSelectedItem.Id).First();

                    org.Name = NameToEdit;
                    this.GridSelectedItem = org;

                    OnPropertyChanged("Organisations");

                    InEditMode = false;
                    InAddMode = false;
                    EditButtonMode = true;
                    AddButtonMode = true;
                    DeleteButtonMode = true;
                    EnableSelection = true;
                    _changesMade = true;
                }
                else
                    _messageService.ShowError(GalveRia.Properties.Resources.OrganisationViewModelErrorOccurredWhenUpdatingOrganisationMessage);
            }

            // The selected organisation is no longer in the service list, so it is reported as
            // deleted and edit mode stays open.
            if (InEditMode && !nameExists)
                _messageService.ShowWarning(GalveRia.Properties.Resources.OrganisationViewModelOrganistaionIsDeletedErrorMessage);
        }

        /// <summary>
        /// Called on the worker thread when the save ends. EndInvoke rethrows any exception from
        /// SaveOrganisation here, where it is reported as an error. The busy indicator is always
        /// stopped and the form made valid again.
        /// </summary>
        private void EndSaveOrganisation(IAsyncResult result)
        {
            try
            {
                ((OrganisationSaver)((System.Runtime.Remoting.Messaging.AsyncResult)result).AsyncDelegate).EndInvoke(result);
            }
            catch (Exception)
            {
                // Modes are cleared only on success, so InEditMode is still true after a failed
                // edit and the message matches the operation that failed.
                _messageService.ShowError(InEditMode
                    ? GalveRia.Properties.Resources.OrganisationViewModelErrorOccurredWhenUpdatingOrganisationMessage
                    : GalveRia.Properties.Resources.OrganisationViewModelErrorWhenInsertingOrgansisationIntoDatabaseMessage);
            }
            finally
            {
                // Stop BusyIndicator
                StopBusyIndicator();

                // Restoring the flag re-enables save. The save commands did not clear
                // _reportingTypeValid.
                _nameValid = true;
                OnPropertyChanged("FormIsValid");
            }
        }

        /// <summary>
        /// Parameterless void delegate whose BeginInvoke and EndInvoke run the save asynchronously.
        /// Delegate BeginInvoke is supported on .NET Framework only.
        /// </summary>
        private delegate void OrganisationSaver();

        private void RunBusyIndicator()
        {
            // Invoke blocks the worker until the UI thread has set IsWorking. Send is the highest
            // dispatcher priority, so this runs ahead of other queued work.
            this.Dispatcher.Invoke(() => IsWorking = true, DispatcherPriority.Send);
        }

        private void StopBusyIndicator()
        {
            // Called on the worker thread from EndSaveOrganisation; it sets the flag without going
            // through the dispatcher.
            IsWorking = false;
        }

        internal void Initialise()
        {
            // Replaces both backing collections with new ones filled from the service. It then
            // selects the alphabetically first organisation, which loads the edit page through the
            // override. The refresh command also calls this.
            _organisations = new ObservableCollection<Enterprise.ServiceData.Organisation>();
            foreach (Enterprise.ServiceData.Organisation o in _enterpriseService.GetOrganisations())
                _organisations.Add(o);

            OnPropertyChanged("Organisations");

            _reportingTypes = new ObservableCollection<Enterprise.ServiceData.ReportingType>();
            foreach (Enterprise.ServiceData.ReportingType rt in _enterpriseService.GetReportingTypes())
                _reportingTypes.Add(rt);

            OnPropertyChanged("ReportingTypes");

            if (Organisations != null && Organisations.Count > 0)
                GridSelectedItem = Organisations[0];
        }

        #endregion Private methods

        #region Error Checking

        /// <summary>
        /// No object-level error is reported; only per-property errors come from the indexer.
        /// </summary>
        public string Error
        {
            get { return null; }
        }

        public string this[string propertyName]
        {
            get
            {
                // Returns an empty string for a valid property and a resource message otherwise.
                // As a side effect it sets the matching validity flag and raises FormIsValid.
                // Outside add and edit modes, and for other property names, it returns an empty
                // string and changes no flag.
                string errorMessage = string.Empty;

                if (InAddMode)
                {
                    switch (propertyName)
                    {
                        case "NameToAdd":
                            _nameValid = true;
                            if (string.IsNullOrEmpty(NameToAdd))
                            {
                                errorMessage = GalveRia.Properties.Resources.OrganisationViewModelNameEmptyErrorMessage;
                                _nameValid = false;
                            }
                            else
                            {
                                // Case-insensitive match against every loaded organisation: with
                                // "North" present, "north" or "NORTH" is rejected.
                                if (Organisations.Any(org => org.Name.ToLower() == NameToAdd.ToLower()))
                                {
                                    errorMessage = GalveRia.Properties.Resources.OrganisationViewModelNameAlreadyExistsErrorMessage;
                                    _nameValid = false;
                                }
                            }
                            break;

                        case "AddReportingTypesSelectedList":
                            _reportingTypeValid = true;
                            // At least one reporting type must be chosen; a null list counts as
                            // none.
                            if (AddReportingTypesSelectedList == null || AddReportingTypesSelectedList.Count == 0)
                            {
                                _reportingTypeValid = false;
                                errorMessage = GalveRia.Properties.Resources.OrganisationViewModelOrganisationMustHaveOneReportingTypeMessage;
                            }
                            break;
                    }
                }

                if (InEditMode)
                {
                    switch (propertyName)
                    {
                        case "NameToEdit":
                            _nameValid = true;
                            if (string.IsNullOrEmpty(NameToEdit))
                            {
                                errorMessage = GalveRia.Properties.Resources.OrganisationViewModelNameEmptyErrorMessage;
                                _nameValid = false;
                            }
                            else
                            {
                                // Leaves out the organisation being edited by its Id, so keeping
                                // its own name, or changing only its letter case, stays valid.
                                if (Organisations.Any(organisation => organisation.Name.ToLower() == NameToEdit.ToLower() && organisation.Id != _gridSelectedItem.Id))
                                {
                                    errorMessage = GalveRia.Properties.Resources.OrganisationViewModelNameAlreadyExistsErrorMessage;
                                    _nameValid = false;
                                }
                            }
                            break;

                        case "EditReportingTypesSelectedList":
                            _reportingTypeValid = true;
                            if (EditReportingTypesSelectedList == null || EditReportingTypesSelectedList.Count == 0)
                            {
                                _reportingTypeValid = false;
                                errorMessage = GalveRia.Properties.Resources.OrganisationViewModelOrganisationMustHaveOneReportingTypeMessage;
                            }
                            break;
                    }
                }

                // Raised on every query, so the save commands re-evaluate after each check.
                OnPropertyChanged("FormIsValid");

                return errorMessage;
            }
        }

        #endregion Error Checking

        protected override void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            // Chains notifications. A group-list change also announces its joined string, a new
            // selection reloads the edit page, and a new unassigned list rebinds its sorted view.
            // These follow-on notices are raised before the original event reaches listeners
            // through the base call at the end.
            switch (e.PropertyName)
            {
                case "UserGroupsToEditCollection":
                    OnPropertyChanged("UserGroupsToEdit");
                    break;

                case "UserGroupsToAddCollection":
                    OnPropertyChanged("UserGroupsToAdd");
                    break;

                case "GridSelectedItem":
                    if (this.GridSelectedItem != null)
                    {
                        // Loads the name first, then the security entries, taking the first user
                        // or group name from each entry into the edit list.
                        Enterprise.ServiceData.Organisation vm = this._gridSelectedItem;
                        NameToEdit = vm.Name;

                        // Get the groups
                        UserGroupsToEditCollection.Clear();

                        List<Enterprise.ServiceData.OrganisationSecurity> groups = _enterpriseService.GetOrganisationSecurity(vm.Id);
                        // A null or empty result leaves the group list empty.
                        if (groups != null && groups.Count > 0)
                            groups.ToList().ForEach(gp => _userGroupsToEditCollection.Add(gp.UserOrUserGroupNames.First()));

                        OnPropertyChanged("UserGroupsToEditCollection");

                        // Prep the ui lists
                        _editReportingTypesSelectedList = new ObservableCollection<Enterprise.ServiceData.ReportingType>();
                        _editReportingTypesAddList = new ObservableCollection<Enterprise.ServiceData.ReportingType>();
                        // Splits every loaded reporting type between the two edit lists: types
                        // linked to this organisation go to the chosen list and the rest to the
                        // unassigned list. For types R1, R2 and R3 with a link only to R2, the
                        // chosen list holds R2 and the unassigned list holds R1 and R3.
                        List<Enterprise.ServiceData.OrganisationToReportingType> orgToRtList = _enterpriseService.GetOrganisationToReportingTypes(vm.Id);

                        foreach (Enterprise.ServiceData.ReportingType rt in ReportingTypes)
                        {
                            if ((from xOrgRts in orgToRtList where xOrgRts.ReportingTypeId == rt.Id select xOrgRts).Any())
                                _editReportingTypesSelectedList.Add(rt);
                            else
                                _editReportingTypesAddList.Add(rt);
                        }

                        // Raised after both lists are filled, so bound validation and the view
                        // rebinding see the finished lists.
                        OnPropertyChanged("EditReportingTypesSelectedList");
                        OnPropertyChanged("EditReportingTypesAddList");
                    }
                    break;

                case "AddReportingTypesAddList":
                    if (AddReportingTypesAddList != null && AddReportingTypesAddListView != null)
                    {
                        // The rebinding is queued on the dispatcher at Send priority: the view
                        // takes the list as its source, sorts by Name ascending and refreshes. The
                        // view property is announced at once, before the queued work runs.
                        this.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            _addReportingTypesAddListView.Source = _addReportingTypesAddList;
                            _addReportingTypesAddListView.SortDescriptions.Clear();
                            _addReportingTypesAddListView.SortDescriptions.Add(new SortDescription("Name", ListSortDirection.Ascending));

                            _addReportingTypesAddListView.View.Refresh();
                        }), System.Windows.Threading.DispatcherPriority.Send);
                    }
                    OnPropertyChanged("AddReportingTypesAddListView");
                    break;

                case "EditReportingTypesAddList":
                    if (EditReportingTypesAddList != null && EditReportingTypesAddListView != null)
                    {
                        // Same queued rebinding and Name sort for the unassigned edit list.
                        this.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            _editReportingTypesAddListView.Source = _editReportingTypesAddList;
                            _editReportingTypesAddListView.SortDescriptions.Clear();
                            _editReportingTypesAddListView.SortDescriptions.Add(new SortDescription("Name", ListSortDirection.Ascending));

                            _editReportingTypesAddListView.View.Refresh();
                        }), System.Windows.Threading.DispatcherPriority.Send);
                    }
                    OnPropertyChanged("EditReportingTypesAddListView");
                    break;
            }
            base.OnPropertyChanged(e);
        }
    }
}

/*
 * Manages a dialog's list of workbook-backed data connections: it fills the add and edit forms,
 * validates name, path and password, converts paths between absolute and document-relative forms,
 * and saves, deletes, opens or tests connections. Property setters raise notifications, and the
 * overridden OnPropertyChanged is the hub that revalidates fields, syncs the absolute/relative
 * radio buttons and loads the edit form when the grid selection changes. Validity is cached in
 * per-form flags; the IDataErrorInfo indexer and the save commands' can-execute checks only read
 * them. Saving and testing run through delegate BeginInvoke on pool threads, marshal busy state
 * back through the Dispatcher, and block in TryConnectingToWorkbook while a workbook opens. Two
 * flags, _executeClearAdd and _isEditExecute, suppress revalidation while the add form is reset
 * and while the edit command runs.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Runtime.Remoting.Messaging;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using DataAdaptors.Common.BaseClasses;
using DataAdaptors.Common.Contracts;
using EnsureThat;
using Microsoft.Win32;
using Common.Enums;
using Common.Extensions;
using Common.Helpers;
using Common.ViewModelInfrastructure;
using Services.Application.Contracts.MessageService;
using Services.Contracts.Data;
using Services.Presentation.Contracts;
using Prism.Logging;
using Excel.Properties;
using ConnectionEditorHeaderInfo = Data.ConnectionEditorHeaderInfo;
using ConnectToServerEventArgs = Data.ConnectToServerEventArgs;
using RequestCloseEventArgs = Data.RequestCloseEventArgs;

namespace Excel
{
    /// <summary>
    /// Members used below but not declared here, such as Connections, Document, Dispatcher,
    /// AreAnyChangesMade, IsInEditingMode and the Raise methods, are inherited from the generic
    /// base class.
    /// </summary>
    public class ExcelConnectionEditorViewModel : BaseConnectionEditorViewModel<ExcelDataConnection>, IDataErrorInfo
    {
        #region Constructor/Fields

        private readonly IMessageService _messageService;
        private readonly IDataService _dataService;
        private readonly IDocumentEditorState _documentEditorState;
        private readonly IExcelDataConnectionFactory _excelDataConnectionFactory;
        private readonly ILoggerFacade _logger;

        /// <summary>
        /// True only while ClearAddForm runs; the add-field cases in OnPropertyChanged skip
        /// validation while it is set.
        /// </summary>
        private bool _executeClearAdd;
        /// <summary>
        /// True only inside ExecuteEditCommand; the edit-field cases then re-raise EditFormIsValid
        /// instead of recomputing the cached flags.
        /// </summary>
        private bool _isEditExecute;

        // Caretaker of validation.
        private bool _isEditNameValid;
        private bool _isEditWorkbookPathValid;
        private bool _isEditPasswordValid;

        /// <summary>
        /// Add-form counterparts of the edit flags; they start true, and ClearAddForm sets name and
        /// path to false each time the add form opens.
        /// </summary>
        private bool _isAddNameValid;
        private bool _isAddWorkbookPathValid;
        private bool _isAddPasswordValid;

        /// <summary>
        /// Set from the test command's parameter and reset after each test run; while false,
        /// password validation never opens a workbook.
        /// </summary>
        private bool _validatePassword;
        private string _busyMessage;

        /// <summary>
        /// Written by BeginOpenFile on a pool thread and read by TryConnectingToWorkbook after it
        /// waits for that call; one field is shared by every connection attempt.
        /// </summary>
        private bool _connectionSuccessful;

        /// <summary>
        /// Every dependency must be non-null or Ensure throws. All six validity flags start true so
        /// no field reports an error before a form has been used.
        /// </summary>
        public ExcelConnectionEditorViewModel(IMessageService messageService,
            IDataService dataService,
            IDocumentEditorState documentEditorState,
            IExcelDataConnectionFactory excelDataConnectionFactory,
            ILoggerFacade logger)
        {
            Ensure.That(messageService, "messageService").IsNotNull();
            Ensure.That(dataService, "dataService").IsNotNull();
            Ensure.That(documentEditorState, "documentEditorState").IsNotNull();
            Ensure.That(excelDataConnectionFactory, "excelDataConnectionFactory").IsNotNull();
            Ensure.That(logger, "logger").IsNotNull();

            _messageService = messageService;
            _dataService = dataService;
            _documentEditorState = documentEditorState;
            _excelDataConnectionFactory = excelDataConnectionFactory;
            _logger = logger;

            _isEditNameValid = true;
            _isEditPasswordValid = true;
            _isEditWorkbookPathValid = true;

            _isAddNameValid = true;
            _isAddWorkbookPathValid = true;
            _isAddPasswordValid = true;

            // Each command pairs an Execute method with a CanExecute predicate; WPF requeries the
            // predicates, and EndSaveConnection forces a requery after a background save.
            DeleteCommand = new DelegateCommand(ExecuteDeleteCommand, CanExecuteDeleteCommand);

            EditCommand = new DelegateCommand(ExecuteEditCommand, CanExecuteEditCommand);
            AddCommand = new DelegateCommand(ExecuteAddCommand, CanExecuteAddCommand);

            BrowseEditCommand = new DelegateCommand(ExecuteBrowseEditCommand, CanExecuteBrowseEditCommand);
            BrowseAddCommand = new DelegateCommand(ExecuteBrowseAddCommand, CanExecuteBrowseAddCommand);

            SaveEditCommand = new DelegateCommand(ExecuteSaveEditCommand, CanExecuteSaveEditCommand);
            SaveAddCommand = new DelegateCommand(ExecuteSaveAddCommand, CanExecuteSaveAddCommand);

            CancelEditCommand = new DelegateCommand(ExecuteCancelEditCommand, CanExecuteCancelEditCommand);
            CancelAddCommand = new DelegateCommand(ExecuteCancelAddCommand, CanExecuteCancelAddCommand);

            TestConnectionsCommand = new DelegateCommand(ExecuteTestConnectionsCommand, CanExecuteTestConnectionsCommand);

            OpenWorkBookCommand = new DelegateCommand(ExecuteOpenWorkBookCommand, CanExecuteOpenWorkBookCommand);

            DropCommand = new DelegateCommand(ExecuteDropCommand, CanExecuteDropCommand);
        }
        #endregion

        #region Non Connection Datasheets

        /// <summary>
        /// Returns false unconditionally, so any mapping behaviour in the base class is off for
        /// this editor.
        /// </summary>
        public override bool DoesUseMappings
        {
            get
            {
                return false;
            }
        }
        #endregion

        #region Properties
        /// <summary>
        /// The add and edit button states depend on IsBusy, so both are re-raised on every change;
        /// the base setter runs first so their getters see the new value.
        /// </summary>
        public override bool IsBusy
        {
            get
            {
                return base.IsBusy;
            }
            set
            {
                base.IsBusy = value;
                this.OnPropertyChanged(() => this.IsEnabledAddButton);
                this.OnPropertyChanged(() => this.IsEnabledEditButton);
            }
        }

        public string BusyMessage
        {
            get
            {
                return _busyMessage;
            }
            set
            {
                _busyMessage = value;
                OnPropertyChanged("BusyMessage");
            }
        }

        /// <summary>
        /// Returns a one-millisecond delay as a fixed value on every read.
        /// </summary>
        public TimeSpan DisplayBusyIndicatorAfter
        {
            get
            {
                return TimeSpan.FromMilliseconds(1);
            }
        }

        /// <summary>
        /// A new header object is built on each read, from a packed image resource and a localized
        /// text.
        /// </summary>
        public override ConnectionEditorHeaderInfo Header
        {
            get
            {
                return new ConnectionEditorHeaderInfo
                {
                    Icon = "pack://application:,,,/GalveRia.Excel;component/Images/Excel.png",
                    Text = Resources.ExcelConnectionEditorViewModelHeader
                };
            }
        }

        public bool IsEnabledEditButton
        {
            get
            {
                // Edit needs a selected row, no open form and no running work; e.g. a selected row
                // during a test run still leaves the button disabled.
                return GridSelectedItem != null && EnableSelection && !IsBusy;
            }
        }

        public bool IsEnabledAddButton
        {
            get
            {
                // Adding additionally requires the document to be in the editable mode, so any
                // other editor mode keeps the button disabled even when idle.
                return EnableSelection && !IsBusy && _documentEditorState.EditorMode == DocumentEditorMode.Editable;
            }
        }

        public bool EnableSelection
        {
            get
            {
                // Selection is blocked while either form is open.
                return !InAddMode && !InEditMode;
            }
        }

        private ExcelDataConnection _gridSelectedItem;

        /// <summary>
        /// Setting this raises GridSelectedItem, which OnPropertyChanged turns into LoadEditForm
        /// for a non-null item, so selecting a row fills the edit form synchronously on the setting
        /// thread.
        /// </summary>
        public ExcelDataConnection GridSelectedItem
        {
            get
            {
                return _gridSelectedItem;
            }
            set
            {
                _gridSelectedItem = value;
                OnPropertyChanged("GridSelectedItem");
                OnPropertyChanged("IsEnabledEditButton");
            }
        }

        /// <summary>
        /// Holds the UniqueId of the connection being edited; ValidateField uses it to leave that
        /// connection out of the duplicate-name check, and ClearEditForm empties it.
        /// </summary>
        public string IdToEdit { get; set; }

        private string _nameToEdit;

        public string NameToEdit
        {
            get
            {
                return _nameToEdit;
            }
            set
            {
                _nameToEdit = value;
                OnPropertyChanged("NameToEdit");
            }
        }

        /// <summary>
        /// Last non-empty path before the current one; the PasswordToEdit case compares the two to
        /// decide whether focus returns to the dialog.
        /// </summary>
        private string _previousWorkbookPathToEdit;
        private string _workbookPathToEdit;

        public string WorkbookPathToEdit
        {
            get
            {
                return _workbookPathToEdit;
            }
            set
            {
                // The previous path is remembered only when non-empty, so clearing the form does
                // not wipe it.
                if(!string.IsNullOrEmpty(_workbookPathToEdit))
                {
                    _previousWorkbookPathToEdit = _workbookPathToEdit;
                }
                _workbookPathToEdit = value;
                OnPropertyChanged("WorkbookPathToEdit");
                // Raising PasswordToEdit after a path change reruns password validation against
                // the new workbook.
                OnPropertyChanged("PasswordToEdit");
            }
        }

        private string _passwordToEdit;

        public string PasswordToEdit
        {
            get
            {
                return _passwordToEdit;
            }
            set
            {
                _passwordToEdit = value;
                OnPropertyChanged("PasswordToEdit");   
            }
        }

        private bool _inEditMode;

        /// <summary>
        /// Every mode change re-raises the dependent enablement properties and keeps the base
        /// IsInEditingMode true while either form is open; OnPropertyChanged adds the visibility
        /// properties.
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
                OnPropertyChanged("IsEnabledLinkToTemplateButton");
                OnPropertyChanged("EnableSelection");
                OnPropertyChanged("IsEnabledEditButton");
                OnPropertyChanged("IsEnabledAddButton");
                IsInEditingMode = InAddMode || InEditMode;
            }
        }

        public Visibility EditVisibility
        {
            get
            {
                // Collapsed only when add mode is open without edit mode; e.g. both modes false
                // gives Visible, InAddMode true with InEditMode false gives Collapsed.
                return InAddMode && !InEditMode ? Visibility.Collapsed : Visibility.Visible;
            }
        }
            
        public bool EditFormIsValid
        {
            get
            {
                // Combines the cached flags without validating, so it reflects whatever the last
                // OnPropertyChanged pass computed.
                return _isEditNameValid && _isEditWorkbookPathValid && _isEditPasswordValid;
            }
        }

        /// <summary>
        /// Whether the relative-path option can be offered for the current edit path; the
        /// WorkbookPathToEdit case sets it from IsRelativePathAvailable.
        /// </summary>
        private bool _isEditFormRelativePathAvailable = false;

        public bool IsEditFormRelativePathAvailable
        {
            get
            {
                return _isEditFormRelativePathAvailable;
            }
            set
            {
                _isEditFormRelativePathAvailable = value;
                OnPropertyChanged("IsEditFormRelativePathAvailable");
            }
        }

        private bool _isEditFormAbsolutePathSelected;

        /// <summary>
        /// The absolute and relative selections are set as a pair; each change runs the matching
        /// case in OnPropertyChanged, which may rewrite WorkbookPathToEdit.
        /// </summary>
        public bool IsEditFormAbsolutePathSelected
        {
            get
            {
                return _isEditFormAbsolutePathSelected;
            }
            set
            {
                _isEditFormAbsolutePathSelected = value;
                OnPropertyChanged("IsEditFormAbsolutePathSelected");
            }
        }

        private bool _isEditFormRelativePathSelected = false;

        public bool IsEditFormRelativePathSelected
        {
            get
            {
                return _isEditFormRelativePathSelected;
            }
            set
            {
                _isEditFormRelativePathSelected = value;
                OnPropertyChanged("IsEditFormRelativePathSelected");
            }
        }

        private string _nameToAdd;

        public string NameToAdd
        {
            get
            {
                return _nameToAdd;
            }
            set
            {
                _nameToAdd = value;
                OnPropertyChanged("NameToAdd");
            }
        }

        public bool AddFormIsValid
        {
            get
            {                
                // Like EditFormIsValid, reads only the cached add flags; after ClearAddForm it is
                // false until a name and an existing path are entered.
                return _isAddNameValid && _isAddWorkbookPathValid && _isAddPasswordValid;
            }
        }

        private string _workbookPathToAdd;

        public string WorkbookPathToAdd
        {
            get
            {
                return _workbookPathToAdd;
            }
            set
            {
                _workbookPathToAdd = value;
                OnPropertyChanged("WorkbookPathToAdd");
                // Same as the edit form: a new path reruns password validation.
                OnPropertyChanged("PasswordToAdd");
            }        
        }

        private string _passwordToAdd;

        public string PasswordToAdd
        {
            get
            {
                return _passwordToAdd;
            }
            set
            {
                _passwordToAdd = value;
                OnPropertyChanged("PasswordToAdd");
            }
        }

        private bool _inAddMode;

        /// <summary>
        /// Mirrors InEditMode; setting either mode re-raises the same dependent properties.
        /// </summary>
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
                OnPropertyChanged("IsEnabledLinkToTemplateButton");
                OnPropertyChanged("EnableSelection");
                OnPropertyChanged("IsEnabledEditButton");
                OnPropertyChanged("IsEnabledAddButton");
                IsInEditingMode = InAddMode || InEditMode;
            }
        }

        public Visibility AddVisibility
        {
            get
            {
                // The add form shows only in add mode, independent of edit mode.
                return InAddMode ? Visibility.Visible : Visibility.Collapsed;
            }
        }


        /// <summary>
        /// Add-form counterparts of the relative-path flags, kept in step by the WorkbookPathToAdd
        /// case and reset by ClearAddForm.
        /// </summary>
        private bool _isAddFormRelativePathAvailable = false;

        public bool IsAddFormRelativePathAvailable
        {
            get
            {
                return _isAddFormRelativePathAvailable;
            }
            set
            {
                _isAddFormRelativePathAvailable = value;
                OnPropertyChanged("IsAddFormRelativePathAvailable");
            }
        }

        private bool _isAddFormAbsolutePathSelected;

        public bool IsAddFormAbsolutePathSelected
        {
            get
            {
                return _isAddFormAbsolutePathSelected;
            }
            set
            {
                _isAddFormAbsolutePathSelected = value;
                OnPropertyChanged("IsAddFormAbsolutePathSelected");
            }
        }
        private bool _isAddFormRelativePathSelected = false;

        public bool IsAddFormRelativePathSelected
        {
            get
            {
                return _isAddFormRelativePathSelected;
            }
            set
            {
                _isAddFormRelativePathSelected = value;
                OnPropertyChanged("IsAddFormRelativePathSelected");
            }
        }

        #endregion

        #region Commands

        public ICommand DeleteCommand { get; private set; }

        public ICommand EditCommand { get; private set; }

        public ICommand AddCommand { get; private set; }

        public ICommand BrowseEditCommand { get; private set; }

        public ICommand BrowseAddCommand { get; private set; }

        public ICommand SaveEditCommand { get; private set; }

        public ICommand SaveAddCommand { get; private set; }

        public ICommand CancelEditCommand { get; private set; }

        public ICommand CancelAddCommand { get; private set; }

        public ICommand TestConnectionsCommand { get; private set; }

        public ICommand OpenWorkBookCommand { get; private set; }

        public ICommand DropCommand { get; private set; }


        /// <summary>
        /// Every property raised by name passes through here before base.OnPropertyChanged runs, so
        /// validation and path syncing happen first. Cases may raise further properties,
        /// re-entering this method recursively; properties not listed go straight to the base.
        /// </summary>
        protected override void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "InEditMode":
                case "InAddMode":
                    {
                        OnPropertyChanged("EnableSelection");
                        OnPropertyChanged("EditVisibility");
                        OnPropertyChanged("AddVisibility");
                    }
                    break;
                // Only a non-null selection loads the form; clearing the selection leaves the edit
                // fields as they are.
                case "GridSelectedItem":
                    if (GridSelectedItem != null)
                    {
                        LoadEditForm(GridSelectedItem);
                    }

                    break;
                
                case "NameToAdd":
                    // While ClearAddForm runs, validation is suppressed so blanking fields does
                    // not compute validity; ClearAddForm sets the flags to false itself.
                    if (!_executeClearAdd)
                    {
                        SetAddNameValid();
                    }
                    break;
                case "WorkbookPathToAdd":
                    if (!_executeClearAdd)
                    {
                        SetAddWorkBookPathValid();
                    }
                    
                    // The absolute and relative radio buttons are synced to the form of the path;
                    // setting them feeds back into the IsAddForm...Selected cases, which only
                    // rewrite the path when its form mismatches, so the loop ends.
                    IsAddFormRelativePathAvailable = IsRelativePathAvailable(WorkbookPathToAdd);
                    // Example: with the document in C:\Reports, C:\Reports\a.xlsx is available and
                    // absolute, so absolute is selected; Data\a.xlsx is relative, so relative is
                    // selected. When relative is not available the radio buttons keep their
                    // values.
                    if (IsAddFormRelativePathAvailable && UriHelper.IsAbsolutePath(WorkbookPathToAdd))
                    {
                        IsAddFormAbsolutePathSelected = true;
                        IsAddFormRelativePathSelected = false;
                    }

                    if (IsAddFormRelativePathAvailable && !UriHelper.IsAbsolutePath(WorkbookPathToAdd))
                    {
                        IsAddFormAbsolutePathSelected = false;
                        IsAddFormRelativePathSelected = true;
                    }
                    break;
                case "PasswordToAdd":
                    if (!_executeClearAdd)
                    {
                        SetAddPasswordValid();
                        // Focus returns to the dialog only after a valid password for a non-empty
                        // path; while clearing, neither happens.
                        if (_isAddPasswordValid && !string.IsNullOrEmpty(_workbookPathToAdd))
                        {
                            SetDialogFocus();
                        }
                    }
                    break;
                case "PasswordToEdit":
                    // Password validation is skipped during the edit command and when the workbook
                    // already loaded is the configured file; then only the form validity is
                    // refreshed.
                    if (!_isEditExecute && _isEditWorkbookPathValid && GridSelectedItem != null &&
                        (GridSelectedItem.ExcelWorkbook == null ||
                         GridSelectedItem.Configuration["Filename"] != GridSelectedItem.ExcelWorkbook.ActiveFileName))
                    {
                        // SetEditPasswordValid goes through ValidateField, which opens the
                        // workbook and blocks only while _validatePassword is set.
                        SetEditPasswordValid();

                        // Focus returns to the dialog only when the path actually changed to a new
                        // non-empty value, as recorded by the WorkbookPathToEdit setter.
                        if (_isEditPasswordValid && !string.IsNullOrEmpty(_workbookPathToEdit) &&
                        !string.IsNullOrEmpty(_previousWorkbookPathToEdit) && 
                        _previousWorkbookPathToEdit != _workbookPathToEdit)
                        {
                            SetDialogFocus();
                        }
                    }
                    else
                    {
                        // This branch covers the edit command, an invalid path, no selection, or
                        // the configured file already being the open workbook; the cached password
                        // flag then stands as it is.
                        OnPropertyChanged("EditFormIsValid");
                    }
                    break;

                case "NameToEdit":
                    // During the edit command the cached name flag is kept and only the combined
                    // validity is re-raised.
                    if (!_isEditExecute)
                    {
                        SetEditNameValid();
                    }
                    else
                    {
                        OnPropertyChanged("EditFormIsValid");
                    }
                    break;
                case "WorkbookPathToEdit":
                    if (!_isEditExecute)
                    {
                        SetEditWorkBookPathValid();
                    }
                    else
                    {
                        OnPropertyChanged("EditFormIsValid");
                    }

                    // Same syncing as the add case, for the edit form's path and radio buttons.
                    IsEditFormRelativePathAvailable = IsRelativePathAvailable(WorkbookPathToEdit);

                    if (IsEditFormRelativePathAvailable && UriHelper.IsAbsolutePath(WorkbookPathToEdit))
                    {
                        IsEditFormAbsolutePathSelected = true;
                        IsEditFormRelativePathSelected = false;
                    }

                    if (IsEditFormRelativePathAvailable && !UriHelper.IsAbsolutePath(WorkbookPathToEdit))
                    {
                        IsEditFormAbsolutePathSelected = false;
                        IsEditFormRelativePathSelected = true;
                    }
                break;

                // Switching the radio button converts the path in place; the whitespace check
                // stops an empty path becoming the bare document folder.
                case "IsEditFormAbsolutePathSelected":
                // Example: with the document in C:\Reports, selecting absolute turns Data\a.xlsx
                // into C:\Reports\Data\a.xlsx; the new path re-enters the WorkbookPathToEdit case,
                // which revalidates it and confirms the selection.
                if (IsEditFormAbsolutePathSelected &&
                    !UriHelper.IsAbsolutePath(WorkbookPathToEdit) && !string.IsNullOrWhiteSpace(WorkbookPathToEdit))
                {
                    WorkbookPathToEdit = GetAbsolutePathFromRelativePath(WorkbookPathToEdit);
                }

                break;

                case "IsEditFormRelativePathSelected":
                // Example: selecting relative turns C:\Reports\Data\a.xlsx into Data\a.xlsx
                // through GetRelativePathFromAbsolutePath.
                if (IsEditFormRelativePathSelected &&
                    UriHelper.IsAbsolutePath(WorkbookPathToEdit) && !string.IsNullOrWhiteSpace(WorkbookPathToEdit))
                {
                    WorkbookPathToEdit = GetRelativePathFromAbsolutePath(WorkbookPathToEdit);
                }

                break;

                case "IsAddFormAbsolutePathSelected":
                // Add-form version of the absolute conversion; the rewritten path re-enters the
                // WorkbookPathToAdd case.
                if (IsAddFormAbsolutePathSelected &&
                    !UriHelper.IsAbsolutePath(WorkbookPathToAdd) && !string.IsNullOrWhiteSpace(WorkbookPathToAdd))
                {
                    WorkbookPathToAdd = GetAbsolutePathFromRelativePath(WorkbookPathToAdd);
                }

                break;

                case "IsAddFormRelativePathSelected":
                // Add-form version of the relative conversion, with the same whitespace guard.
                if (IsAddFormRelativePathSelected && 
                    UriHelper.IsAbsolutePath(WorkbookPathToAdd) && !string.IsNullOrWhiteSpace(WorkbookPathToAdd))
                {
                    WorkbookPathToAdd = GetRelativePathFromAbsolutePath(WorkbookPathToAdd);
                }

                break;
            }

            // Runs for every property, listed or not, after the side effects above.
            base.OnPropertyChanged(e);
        }
            
        private void SetDialogFocus()
        {
            // OnlyFocusToDialog and StopConnecting are set with a zero time limit; the event's
            // handler decides what that request does.
            var args = new ConnectToServerEventArgs
            {
                BusyMessage = Resources.ExcelConnectionEditorViewModelWaitBusyMessage,
                StopConnecting = true,
                OnlyFocusToDialog = true,
                TimeLimit = 0
            };

            RaiseConnectToServer(args);
        }

        protected override void AddConnection(IGenericDataConnection genericDataConnection)
        {
            // The factory converts the generic connection; it is added to the displayed list only,
            // not to Document.Connections.
            var excelDataConnection = _excelDataConnectionFactory.FromGenericConnection(genericDataConnection);
            Connections.Add(excelDataConnection);
        }

        private bool CanExecuteOpenWorkBookCommand(object parameter)
        {
            // Opening is offered only for a connection whose last attempt set its Status to Pass.
            return GridSelectedItem != null && GridSelectedItem.Status == DataAdaptorStatus.Pass && EnableSelection;
        }

        private void ExecuteOpenWorkBookCommand(object parameter)
        {
            // The stored value is either an absolute path or one relative to the document folder.
            var path = GridSelectedItem.Configuration["Filename"];

            // Relative paths are stored relative to the document, so they are resolved before the
            // shell opens them.
            var workBookPath = UriHelper.IsAbsolutePath(path) ? path : GetAbsolutePathFromRelativePath(path);
            
            _logger.Debug("Openning Excel Workbook '" + path + "'");     

            try
            {
                // Process.Start with a file path hands it to the shell to open with its associated
                // application; failures surface as Win32Exception.
                Process.Start(workBookPath);
            }
            catch(Win32Exception ex)
            {
                _logger.Error(string.Format("An exception during opening a file {0} : {1}", workBookPath, ex));
                var allOwnersExceptionMessage =
                    string.Format(Resources.ExcelConnectionEditorViewModelWin32ExceptionMessage,
                    GridSelectedItem.Name);
                // The low 16 bits of the HRESULT hold the Win32 error code, which is compared with
                // a specific code to choose a friendlier message.
                var hResult = Marshal.GetHRForException(ex) & 65535;
                

                // Any other error code shows the exception's own message.
                _messageService.ShowError(
                    hResult == 16389 ? allOwnersExceptionMessage : ex.Message);
            }
        }

        private bool CanExecuteDeleteCommand(object parameter)
        {
            // Deleting requires a selection, no open form and an editable document.
            return GridSelectedItem != null && EnableSelection && _documentEditorState.EditorMode == DocumentEditorMode.Editable;
        }

        private void ExecuteDeleteCommand(object parameter)
        {
            _logger.Debug("Excel - Delete Connection");

            // A connection still in use by the document is never removed; a warning is shown
            // instead.
            if(CheckConnectionNotInUse(GridSelectedItem))
            {
                _logger.Info("Deleted Excel connection : " + GridSelectedItem.Name);

                // The document's list and the displayed list are separate collections, so add and
                // delete each update both.
                Document.Connections.Remove(GridSelectedItem);
                Connections.Remove(GridSelectedItem);
                
                // ClearEditForm also nulls GridSelectedItem, so no deleted row stays selected.
                ClearEditForm();

                AreAnyChangesMade = true;
            }
            else
            {
                // The warning text depends on the document kind reported by IsDPMDocument.
                var fixedOrFree = Document.IsDPMDocument ?
                    Resources.ExcelConnectionEditorViewModelDeleteCommandFixedFormatMessage :
                    Resources.ExcelConnectionEditorViewModelDeleteCommandFreeFormatMessage;

                _messageService.ShowWarning(fixedOrFree);
            }
        }

        private bool CheckConnectionNotInUse(ExcelDataConnection connection)
        {
            // The data service decides whether the document still refers to this connection.
            return _dataService.CheckConnectionNotInUse(Document, connection);
        }

        private bool CanExecuteEditCommand(object parameter)
        {
            return IsEnabledEditButton;
        }

        private void ExecuteEditCommand(object parameter)
        {
            _logger.Debug("Excel - Edit Connection");
            // Add mode is turned off after edit mode is on, so the base IsInEditingMode stays true
            // throughout.
            InEditMode = true;
            InAddMode = false;
            // _isEditExecute keeps the property notifications below from revalidating; they only
            // refresh EditFormIsValid.
            _isEditExecute = true;

            // Dispatcher.Invoke runs the busy update synchronously on the UI thread.
            Dispatcher.Invoke(() =>{ BusyMessage = Resources.ExcelConnectionEditorViewModelWaitBusyMessage; IsBusy = true; });
            // Pumping the dispatcher and sleeping lets the busy indicator render before the
            // blocking work on this thread.
            ForceUIPump();
            Thread.Sleep(300);
            ForceUIPump();

            // Assigning the field to the property re-raises NameToEdit, so the name case refreshes
            // EditFormIsValid without revalidating; WorkbookPathToEdit is re-raised for the same
            // reason.
            NameToEdit = _nameToEdit;
            OnPropertyChanged("WorkbookPathToEdit");

            // An existing file on a connection marked invalid means the password was wrong, so the
            // edit form opens with the password flagged.
            if (File.Exists(WorkbookPathToEdit) && GridSelectedItem.Status == DataAdaptorStatus.Fail)
            {
                // The flag is set directly; the next PasswordToEdit notification only re-raises
                // EditFormIsValid because _isEditExecute is still true, so the save button turns
                // disabled.
                _isEditPasswordValid = false;
            }

            OnPropertyChanged("PasswordToEdit");

            Dispatcher.Invoke(() => { IsBusy = false; });
            // Cleared last, so typing in the edit form afterwards revalidates normally.
            _isEditExecute = false;
        }

        private bool CanExecuteAddCommand(object parameter)
        {
            return IsEnabledAddButton;
        }

        private void ExecuteAddCommand(object parameter)
        {
            _logger.Debug("Excel - Add Connection");
            InAddMode = true;
            // Edit mode is turned off but the edit fields keep their values; ClearAddForm then
            // blanks only the add fields.
            InEditMode = false;
            ClearAddForm();
        }

        private bool CanExecuteBrowseEditCommand(object sender)
        {
            return true;
        }

        private void ExecuteBrowseEditCommand(object sender)
        {
            _logger.Debug("Excel - Browse Workbook - Edit Connection");

            // The filter offers the same three extensions that dropping accepts.
            var openFileDialog = new OpenFileDialog
            {
                Filter = string.Format("{0} (*.xls,*.xlsx,*.xlsm)|*.xls;*.xlsx;*.xlsm", Resources.ExcelConnectionEditorViewModelBrowseFilter)
            };

            // ShowDialog returns a nullable bool; only true counts as a choice, so cancelling
            // leaves the path unchanged.
            var result = openFileDialog.ShowDialog(Application.Current.MainWindow);

            if (result == true)
            {
                WorkbookPathToEdit = openFileDialog.FileName;
            }

            // Focus is requested whether or not a file was chosen.
            SetDialogFocus();
        }

        private bool CanExecuteBrowseAddCommand(object parameter)
        {
            return true;
        }

        private void ExecuteBrowseAddCommand(object parameter)
        {
            _logger.Debug("Excel - Browse Workbook - Add Connection");

            var openFileDialog = new OpenFileDialog
            {
                Filter = string.Format("{0} (*.xls,*.xlsx,*.xlsm)|*.xls;*.xlsx;*.xlsm", Resources.ExcelConnectionEditorViewModelBrowseFilter)
            };

            var result = openFileDialog.ShowDialog(Application.Current.MainWindow);

            if (result == true)
            {
                WorkbookPathToAdd = openFileDialog.FileName;
            }

            SetDialogFocus();
        }

        private bool CanExecuteSaveEditCommand(object parameter)
        {
            return EditFormIsValid;
        }

        private void ExecuteSaveEditCommand(object parameter)
        {
            _logger.Debug("Excel - Save - Edit Connection");
            // Saving runs on a thread-pool thread through BeginInvoke so the UI stays responsive
            // while the workbook opens.
            new ConnectionSaver(BeginSaveConnection).BeginInvoke(EndSaveConnection, null);
        }

        private bool CanExecuteDropCommand(object parameter)
        {
            // A parameter that is not a data object disables the drop.
            var dataObject = parameter as IDataObject;
            return dataObject != null && IsDropEnabled(dataObject);
        }

        private async void ExecuteDropCommand(object parameter)
        {
            // Each dropped workbook goes through the add form in turn; non-workbook files are
            // skipped silently.
            var dataObject = parameter as IDataObject;

            if (dataObject == null)
            {
                return;
            }

            // The true argument allows file-drop data converted from other formats; anything that
            // is not a string array ends processing.
            var files = dataObject.GetData(DataFormats.FileDrop, true) as string[];
            if (files == null)
            {
                return;
            }

            foreach (var file in files)
            {
                // Matching is case-insensitive; e.g. Book1.XLSX is accepted, while a file with no
                // extension is skipped.
                var extension = Path.GetExtension(file);
                if (!string.IsNullOrEmpty(extension))
                {
                    extension = extension.ToLowerInvariant();

                    if (extension == ".xls" || extension == ".xlsx" || extension == ".xlsm")
                    {
                        // Setting add mode raises the mode notifications but does not clear the
                        // form; each field is overwritten below.
                        InAddMode = true;
                        // Dropped files inside the saved document's folder are stored as relative
                        // paths.
                        WorkbookPathToAdd = IsRelativePathAvailable(file)
                            ? GetRelativePathFromAbsolutePath(file)
                            : file;
                        var requestedName = Path.GetFileNameWithoutExtension(file);
                        // Only names already in the displayed list are considered; e.g. with
                        // "Book1" present, a dropped Book1.xlsx gets the helper's copy name
                        // instead.
                        var connectionList = Connections.Select(connection => connection.Name).ToList();
                        // A duplicate file name gets a copy name so the name check does not reject
                        // the drop.
                        NameToAdd = connectionList.Contains(requestedName)
                            ? ItemNameHelper.GetCopyName(connectionList, requestedName)
                            : requestedName;
                        // Only a valid form is saved; otherwise the add form stays open for the
                        // user to fix.
                        if (InAddMode && AddFormIsValid)
                        {
                            // Each file is saved before the next one is filled into the add form,
                            // since both share the same fields.
                            await Task.Run(() => ExecuteAsyncSaveAddCommand());
                        }
                    }
                }
            }
        }

        private bool CanExecuteSaveAddCommand(object parameter)
        {
            return AddFormIsValid;
        }

        /// <summary>
        /// Parameterless delegate used only to obtain BeginInvoke and EndInvoke for
        /// BeginSaveConnection.
        /// </summary>
        private delegate void ConnectionSaver();

        /// <summary>
        /// Runs on a pool thread: raises the connect event to show progress, saves whichever form
        /// is open, tries the workbook, then raises the event again to stop progress. The add
        /// branch turns both modes off, so at most one branch runs per call.
        /// </summary>
        private void BeginSaveConnection()
        {
            // BusyMessage is assigned inside the initializer as well, so the property and the
            // event carry the same text.
            var connectionArgs = new ConnectToServerEventArgs
            {
                BusyMessage = BusyMessage = Resources.ExcelConnectionEditorViewModelWaitBusyMessage,
                StopConnecting = false,
                TimeLimit = ExcelHelper.GetMaxTimeLimitForFileOpen()
            };

            RaiseConnectToServer(connectionArgs);

            Thread.Sleep(500);
            
            if (InAddMode)
            {
                _logger.Info("Excel connection '" + NameToAdd?.Trim() + "' added.");
                
                ForceUIPump();
                Thread.Sleep(200);
                ForceUIPump();

                // Create returns a blank connection; type, file, password and trimmed name are
                // filled in before it is tried.
                var conn = _excelDataConnectionFactory.Create();
                
                conn.ConnectionType = ExcelConnectionProvider.ConnectionType;
                conn.Configuration["Filename"] = WorkbookPathToAdd;
                conn.Configuration["Password"] = PasswordToAdd;
                conn.Name = NameToAdd.Trim();

                
                    // The connection is added even if opening fails; the call only sets its
                    // Status.
                    TryConnectingToWorkbook(conn);               
                

                // Added to both lists only after the attempt, so the list shows the resulting
                // Status.
                Document.Connections.Add(conn);
                Connections.Add(conn);

                InAddMode = false;
                InEditMode = false;
                // ClearAddForm runs after both modes are off, leaving the name and path flags
                // false for the next open of the add form.
                ClearAddForm();

                AreAnyChangesMade = true;

                OnSaveConnection();
            }


            if (InEditMode)
            {

                // Compared untrimmed: e.g. stored "Sales" and form "Sales " differ, so "Sales" is
                // written back and the change counted.
                if (GridSelectedItem.Name != NameToEdit)
                {

                    // The name is trimmed only when it differs from the stored one, so an
                    // unchanged name is not rewritten.
                    NameToEdit = NameToEdit.Trim();
                    GridSelectedItem.Name = NameToEdit;
                    AreAnyChangesMade = true;
                }

                var fixingUpDataConnection = false;
                
                // A changed path or password drops the cached workbook so the next open reads the
                // new settings.
                if (GridSelectedItem.Configuration["Filename"] != WorkbookPathToEdit)
                {
                    GridSelectedItem.Configuration["Filename"] = WorkbookPathToEdit;
                    AreAnyChangesMade = true;
                    fixingUpDataConnection = true;
                }

                if (GridSelectedItem.Configuration["Password"] != PasswordToEdit)
                {
                    GridSelectedItem.Configuration["Password"] = PasswordToEdit;
                    AreAnyChangesMade = true;
                    fixingUpDataConnection = true;
                }

                // AreAnyChangesMade may already be true from earlier edits, so the reconnect can
                // run even when this save changed nothing.
                if (AreAnyChangesMade)
                {
                    ForceUIPump();
                    Thread.Sleep(200);
                    ForceUIPump();

                    if (fixingUpDataConnection)
                    {
                        GridSelectedItem.ClearCachedWorkBook();
                    }
                     TryConnectingToWorkbook(GridSelectedItem);
                }

                InAddMode = false;
                InEditMode = false;
                // ClearEditForm also clears the selection, so the edited row is deselected after
                // saving.
                ClearEditForm();

                OnSaveConnection();
            }

            // The same args are raised again with StopConnecting to end the progress started
            // above.
            connectionArgs.StopConnecting = true;
            RaiseConnectToServer(connectionArgs);
        }

        private void OnSaveConnection()
        {
            // Value false travels with the saved-connection event; its meaning belongs to the
            // event's handler.
            RaiseSavedConnection(new RequestCloseEventArgs { Value = false });
        }

        private void EndSaveConnection(IAsyncResult result)
        {
            // AsyncResult exposes the delegate that was invoked, which is needed to call
            // EndInvoke; EndInvoke rethrows any exception from BeginSaveConnection on this
            // callback thread.
            var worker = (ConnectionSaver)((AsyncResult)result).AsyncDelegate;
            worker.EndInvoke(result);
            OnPropertyChanged("IsEnabledAddButton");
            OnPropertyChanged("IsEnabledEditButton");

            // Commands are requeried because the save ran off the UI thread and WPF would not
            // notice the state change.
            CommandManager.InvalidateRequerySuggested();
        }

        private void ExecuteSaveAddCommand(object parameter)
        {
            _logger.Debug("Excel - Save - Add Connection");
            // Does not wait; EndSaveConnection completes the call on its own.
            new ConnectionSaver(BeginSaveConnection).BeginInvoke(EndSaveConnection, null);
        }

        /// <summary>
        /// Called through Task.Run from ExecuteDropCommand, so its blocking wait happens on a pool
        /// thread rather than the UI thread.
        /// </summary>
        private void ExecuteAsyncSaveAddCommand()
        {
            _logger.Debug("Excel - Save - Add Connection");
            // Waits for the save to finish so that drop processing stays sequential.
            new ConnectionSaver(BeginSaveConnection).BeginInvoke(EndSaveConnection, null).AsyncWaitHandle.WaitOne();
        }

        private bool CanExecuteCancelEditCommand(object parameter)
        {
            return true;
        }

        private void ExecuteCancelEditCommand(object parameter)
        {
            _logger.Debug("Excel - Cancel - Edit Connection");
            InEditMode = false;
            InAddMode = false;
            ClearEditForm();            
        }


        private bool CanExecuteCancelAddCommand(object parameter)
        {
            return true;
        }

        private void ExecuteCancelAddCommand(object parameter)
        {
            _logger.Debug("Excel - Cancel - Add Connection");
            InEditMode = false;
            InAddMode = false;
            ClearAddForm();   
        }

        private bool CanExecuteTestConnectionsCommand(object parameter)
        {
            // Testing needs at least one connection and an idle editor with no form open.
            var anyConnections = Connections.Count > 0;
            var isControlEnabled = !IsBusy && EnableSelection;
            
            return anyConnections && isControlEnabled;
        }
        /// <summary>
        /// Sets the password-check switch, shows the busy state on the UI thread, then starts the
        /// test run without waiting for it.
        /// </summary>
        private void ExecuteTestConnectionsCommand(object parameter)
        {
            _logger.Debug("Testing Excel Connections...");
            if (parameter != null)
            {
                // Convert.ToBoolean turns e.g. true or "True" into true; a null parameter switches
                // password checking off.
                _validatePassword = Convert.ToBoolean(parameter);
            }
            else
            {
                _validatePassword = false;
            }

            // Send priority runs the busy update ahead of any work already queued on the
            // dispatcher.
            Dispatcher.Invoke(() => { BusyMessage = "Testing Connections..."; IsBusy = true; }, DispatcherPriority.Send);
            ForceUIPump();
            Thread.Sleep(300);
            ForceUIPump();

            // EndTestingConnections clears IsBusy when the run finishes.
            new ConnectionTester(BeginTestingConnections).BeginInvoke(EndTestingConnections, null);
        }

        private void SetEditNameValid()
        {
            // Each Set method caches one ValidateField result; the indexer and the form-valid
            // properties read only these cached flags.
            _isEditNameValid = ValidateField(Field.Name, NameToEdit);
        }

        private void SetEditWorkBookPathValid()
        {
            _isEditWorkbookPathValid = ValidateField(Field.Filename, WorkbookPathToEdit);
        }

        private void SetEditPasswordValid()
        {
            _isEditPasswordValid = ValidateField(Field.Password, PasswordToEdit);
        }

        private void SetAddNameValid()
        {
            _isAddNameValid = ValidateField(Field.Name, NameToAdd);
        }

        private void SetAddWorkBookPathValid()
        {
            _isAddWorkbookPathValid = ValidateField(Field.Filename, WorkbookPathToAdd);
        }

        private void SetAddPasswordValid()
        {
            _isAddPasswordValid = ValidateField(Field.Password, PasswordToAdd);
        }

        /// <summary>
        /// Blocking: sets busy, opens the workbook on another pool thread and waits, writes Pass or
        /// Fail on the connection and returns the result. A null connection still goes through the
        /// wait and returns false.
        /// </summary>
        private bool TryConnectingToWorkbook(ExcelDataConnection conn)
        {
            Dispatcher.Invoke(() => { IsBusy = true; }, DispatcherPriority.Send);
            ForceUIPump();
            Thread.Sleep(300);
            ForceUIPump();

            // Reset before each attempt, since BeginOpenFile only ever sets it to true.
            _connectionSuccessful = false;

            // Blocks until BeginOpenFile finishes, so _connectionSuccessful is read only after the
            // attempt.
            new FileOpenner(BeginOpenFile).BeginInvoke(conn, EndOpenFile, null).AsyncWaitHandle.WaitOne();

            if (_connectionSuccessful == false)
            {
                if (conn != null)
                {
                    conn.Status = DataAdaptorStatus.Fail;
                }
            }
            else if(conn != null)
            {
                conn.Status = DataAdaptorStatus.Pass;
            }

            Dispatcher.Invoke(() => { IsBusy = false; }, DispatcherPriority.Send);
            return _connectionSuccessful;
        }

        /// <summary>
        /// Both password flags are set from one attempt, whichever form is open; a null connection
        /// leaves every field unchanged.
        /// </summary>
        private void BeginOpenFile(ExcelDataConnection conn)
        {
            try
            {
                if (conn != null)
                {
                    // Reading ExcelWorkbook opens the workbook; null or an exception means it
                    // could not be opened and both password flags go false.
                    if (conn.ExcelWorkbook != null)
                    {
                        _connectionSuccessful = true;
                        _isEditPasswordValid = true;
                        _isAddPasswordValid = true;
                    }
                    else
                    {
                        _isEditPasswordValid = false;
                        _isAddPasswordValid = false;
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception is logged and treated as a failed open; it is not rethrown, so
                // EndOpenFile sees a normal completion.
                _logger.Error(string.Format("An exception during opening an excel document: {0}", ex));
                    
                _isEditPasswordValid = false;
                _isAddPasswordValid = false;
            }
        }

        private delegate void FileOpenner(ExcelDataConnection conn);

        private void EndOpenFile(IAsyncResult result)
        {
            // Ends the asynchronous call started in TryConnectingToWorkbook, using the same
            // AsyncResult cast as the other end methods.
            var worker = (FileOpenner)((AsyncResult)result).AsyncDelegate;
            worker.EndInvoke(result);
        }

        /// <summary>
        /// Fills the edit fields from the connection's stored values; each assignment passes
        /// through OnPropertyChanged and validates as it goes.
        /// </summary>
        private void LoadEditForm(ExcelDataConnection connection)
        {
            if (connection != null)
            {
                Dispatcher.Invoke(() =>
                {
                    IsBusy = true;
                    BusyMessage = Resources.ExcelConnectionEditorViewModelWaitBusyMessage;
                });

                ForceUIPump();
                Thread.Sleep(300);
                ForceUIPump();

                // Set before the name so that the name validation triggered by NameToEdit already
                // leaves this connection out.
                IdToEdit = connection.UniqueId;

                WorkbookPathToEdit = connection.Configuration["Filename"];
                // The radio buttons follow the stored path's form; set after the path so the path
                // case does not override them.
                IsEditFormAbsolutePathSelected = UriHelper.IsAbsolutePath(WorkbookPathToEdit);
                IsEditFormRelativePathSelected = !UriHelper.IsAbsolutePath(WorkbookPathToEdit);

                PasswordToEdit = connection.Configuration["Password"];

                // The name is set last, after the path and password cases have run.
                NameToEdit = connection.Name;

                Dispatcher.Invoke(() =>
                {
                    IsBusy = false;
                });
            }
        }

        private void ClearAddForm()
        {
            // The flag stops the setters below from running validation; name and path start
            // invalid so an empty form cannot be saved.
            _executeClearAdd = true;

            _isAddNameValid = false;
            _isAddWorkbookPathValid = false;

            NameToAdd = string.Empty;
            WorkbookPathToAdd = string.Empty;

            // The relative option is withdrawn until a path is entered.
            IsAddFormRelativePathAvailable = false;
            // Setting absolute on an empty path converts nothing because of the whitespace check.
            IsAddFormAbsolutePathSelected = true;
            // Only name and path flags are reset above, so the password flag keeps its previous
            // value.
            PasswordToAdd = string.Empty;

            _executeClearAdd = false;
        }

        /// <summary>
        /// Runs without _isEditExecute, so each blank assignment revalidates; the empty name fails
        /// the name check, leaving the edit form invalid.
        /// </summary>
        private void ClearEditForm()
        {
            NameToEdit = string.Empty;
            WorkbookPathToEdit = string.Empty;
            PasswordToEdit = string.Empty;
            IdToEdit = string.Empty;
            // Clearing the selection last avoids LoadEditForm refilling the form, since it runs
            // only for a non-null item.
            GridSelectedItem = null;
        }

        /// <summary>
        /// Selects which check ValidateField applies.
        /// </summary>
        private enum Field
        {
            Name,
            Filename,
            Password
        }

        /// <summary>
        /// Returns a validity result without changing fields, except in the password case, which
        /// may open a workbook, block and set Status.
        /// </summary>
        private bool ValidateField(Field field, string value)
        {
            switch (field)
            {
                case Field.Name:
                {
                    var trimmedValue = value?.Trim();

                    // When editing, the connection being edited is left out so that keeping its
                    // own name does not count as a duplicate.
                    var otherConnectionNames = Connections.Where(x => InAddMode || string.IsNullOrEmpty(IdToEdit) || x.UniqueId != IdToEdit).Select(x => x.Name);

                    // Names are compared trimmed and case-insensitively, so "Sales" and " sales "
                    // clash.
                    var isValid = !string.IsNullOrEmpty(trimmedValue) &&
                                  otherConnectionNames.All(x => !x.Equals(trimmedValue, StringComparison.OrdinalIgnoreCase));

                    return isValid;
                }
                    
                case Field.Filename:
                {
                    var isAbsolute = UriHelper.IsAbsolutePath(value);
                    // A relative path is resolved against the saved document's folder; with an
                    // unsaved document it is checked as is, against the process working directory.
                    var filePath = isAbsolute ? value : (Document?.IsSaved ?? false ? Path.Combine(Path.GetDirectoryName(Document.FilePath), value) :value);
                    // Existence is the only path check; e.g. with the document at
                    // C:\Reports\r.doc, Data\a.xlsx is checked as C:\Reports\Data\a.xlsx.
                    var doesTheFileExist = File.Exists(filePath);

                    return doesTheFileExist;
                }

                case Field.Password:
                    // The workbook is opened to check the password only while _validatePassword is
                    // set, which only the test connections command sets; otherwise any password
                    // passes.
                    if (!string.IsNullOrWhiteSpace(InAddMode ? _workbookPathToAdd : _workbookPathToEdit) &&
                        _validatePassword)
                    {
                        // In add mode no connection object exists yet, so null is passed;
                        // BeginOpenFile then sets nothing and the result is always false.
                        return TryConnectingToWorkbook(InEditMode ? GridSelectedItem : null);
                    }
                    return true;
                    

                default:
                    return true;
            }
        }

        /// <summary>
        /// Unlike the command, this neither sets IsBusy nor changes _validatePassword before
        /// starting, though EndTestingConnections still clears IsBusy.
        /// </summary>
        public override void TestConnections()
        {
            _logger.Debug("Testing Connections - External Call (e.g. Review Report)");

            // An external call with no connections does nothing, and the busy flag is left alone.
            if (Connections != null && Connections.Count > 0)
            {
                new ConnectionTester(BeginTestingConnections).BeginInvoke(EndTestingConnections, null);
            }
        }

        private delegate void ConnectionTester();
         /// <summary>
         /// Runs on a pool thread and tries connections one by one, each blocking in
         /// TryConnectingToWorkbook; the loop iterates a copy made by ToList.
         /// </summary>
         private void BeginTestingConnections()
        {
            BusyMessage = Resources.ExcelConnectionEditorViewModelTestingConnetcionsBusyMessage;

            // When the provider is another type nothing is tested, and _validatePassword keeps the
            // value the command set.
            if (Provider is ExcelConnectionProvider)
            {
                Connections.ToList().ForEach(conn =>
                {
                    // Every tested connection marks the document changed, because testing can
                    // change each connection's Status.
                    AreAnyChangesMade = true;
                    TryConnectingToWorkbook(conn);
                });
                // Password checking is switched off again after a test run so later typing does
                // not open workbooks.
                _validatePassword = false;
            }
         }

        private void EndTestingConnections(IAsyncResult result)
        {
            var worker = (ConnectionTester)((AsyncResult)result).AsyncDelegate;
            worker.EndInvoke(result);

            // Reached only after every connection has been tried.
            Dispatcher.Invoke(() => { IsBusy = false; }, DispatcherPriority.Send);
        }

        public string Error
        {
            get
            {
                // The whole-object error is always empty; errors are reported per property through
                // the indexer.
                return string.Empty;
            }
        }

        /// <summary>
        /// IDataErrorInfo indexer read by WPF bindings; it only reports the cached valid flags,
        /// validation itself runs in OnPropertyChanged.
        /// </summary>
        public String this[string columnName]
        {
            get
            {
                string result = string.Empty;

                // Only the open form's properties can report errors; with no form open every
                // column returns empty.
                if(InAddMode)
                {
                    switch (columnName)
                    {
                        case "NameToAdd":
                            if (!_isAddNameValid)
                            {
                                result = Resources.ExcelConnectionEditorViewModelNameToAddInvalidErrorMessage;
                            }
                            break;

                        case "WorkbookPathToAdd":
                            if (!_isAddWorkbookPathValid)
                            {
                                result = Resources.ExcelConnectionEditorViewModelWorkbookPathToAddInvalidErrorMessage;
                            }
                            break;

                        case "PasswordToAdd":
                            if (!_isAddPasswordValid)
                            {
                                result = Resources.ExcelConnectionEditorViewModelPasswordToAddInvalidErrorMessage;
                            }
                            break;
                    }
                    // Raising AddFormIsValid here makes the save button refresh whenever the view
                    // requeries an error.
                    OnPropertyChanged("AddFormIsValid");
                }

                if(InEditMode)
                {
                    switch (columnName)
                    {
                        case "NameToEdit":
                            if (!_isEditNameValid)
                            {
                                result = Resources.ExcelConnectionEditorViewModelNameToEditInvalidErrorMessage;
                            }
                            break;

                        case "WorkbookPathToEdit":
                            if (!_isEditWorkbookPathValid)
                            {
                                result = Resources.ExcelConnectionEditorViewModelWorkbookPathToEditInvalidErrorMessage;
                            }
                            break;

                        case "PasswordToEdit":

                            // A password error is shown only once the path is valid, so a missing
                            // file does not also report a wrong password.
                            if (_isEditWorkbookPathValid && !_isEditPasswordValid)
                            {
                               result = Resources.ExcelConnectionEditorViewModelPasswordToEditInvalidErrorMessage;
                            }
                            break;
                    }
                    OnPropertyChanged("EditFormIsValid");
                }

                return result;
            }
        }

        private static bool IsDropEnabled(IDataObject dataObject)
        {
            // Dragging is allowed when at least one file is a workbook by extension; other files
            // are skipped on drop.
            if (!dataObject.GetDataPresent(DataFormats.FileDrop, true))
            {
                return false;
            }

            // Returns on the first workbook found, so later files are not inspected.
            var files = dataObject.GetData(DataFormats.FileDrop, true) as string[];
            if (files == null)
            {
                return false;
            }

            foreach (var file in files)
            {
                var extension = Path.GetExtension(file);
                if (!string.IsNullOrEmpty(extension))
                {
                    extension = extension.ToLowerInvariant();

                    if (extension == ".xls" || extension == ".xlsx" || extension == ".xlsm")
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Example: with the document at C:\Reports\r.doc, C:\Reports\Data\a.xlsx has folder
        /// C:\Reports\Data\, which starts with C:\Reports\, giving true; the appended backslash
        /// keeps C:\ReportsOld from matching, and the ordinal comparison is case-sensitive.
        /// </summary>
        private bool IsRelativePathAvailable(string connectionPath)
        {
            
            // Relative paths are offered only once the document has been saved, for paths already
            // relative or whose folder is the document's folder or lies under it, so a subfolder
            // of the document folder qualifies too.
            return (Document?.IsSaved ?? false) && ! string.IsNullOrWhiteSpace(connectionPath) &&
                (! UriHelper.IsAbsolutePath(connectionPath) ||
                 (Path.GetDirectoryName(connectionPath).TrimEnd('\\') + "\\").StartsWith(Path.GetDirectoryName(Document.FilePath).TrimEnd('\\') + "\\", StringComparison.Ordinal));
        }

        /// <summary>
        /// Example: document C:\Reports\r.doc and Data\a.xlsx give C:\Reports\Data\a.xlsx.
        /// </summary>
        private string GetAbsolutePathFromRelativePath(string relativePath)
        {
            // An unsaved document has no folder to resolve against, so the result is empty rather
            // than the input path.
            if (!(Document?.IsSaved ?? false))
            {
                return string.Empty;
            }

            return Path.Combine(Path.GetDirectoryName(Document.FilePath), relativePath);
        }

        private string GetRelativePathFromAbsolutePath(string absolutePath)
        {
            // Stays empty for an unsaved document.
            var relativePath = string.Empty;

            if (Document?.IsSaved == true)
            {
                // Strips the document folder's length from the front of the path, so it assumes
                // the path starts with that folder as IsRelativePathAvailable checks; e.g.
                // "C:\Reports" and "C:\Reports\Data\a.xlsx" give "\Data\a.xlsx", then
                // "Data\a.xlsx" once the leading backslash is dropped.
                relativePath = absolutePath.Remove(0, Path.GetDirectoryName(Document.FilePath).Length);
                // First() throws on an empty string, so this relies on the absolute path being
                // longer than the document folder.
                if (relativePath.First() == '\\')
                {
                    relativePath = relativePath.Remove(0, 1);
                }
            }

            return relativePath;
        }

        #endregion
    }
}

/*
 * Drives the license dialog, where the user supplies a license code and a .ral license file.
 * IDataErrorInfo validation of those two properties recomputes FormValid, which gates
 * ProcessCommand. Processing reads the file and loads it into the licensing service with the
 * entered code, retrying with the stored code when that code was generated locally. On success it
 * persists the data and code, raises domain events and closes. On failure it shows a warning that
 * matches the validation result. CloseCommand shuts the application down while no license is set.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Windows;
using System.Windows.Input;
using Common.Events;
using Common.ViewModelInfrastructure;
using EnsureThat;
using Kent.Boogaart.HelperTrinity.Extensions;
using log4net;
using Microsoft.Win32;
using Services.Application.Contracts.MessageService;
using Services.Application.Events;
using Services.Contracts.License;
using Services.Interfaces;

namespace Services.LicensingService
{
    using Properties = Common.Properties;


    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Necessary classes to expose the two lists.")]
    public class LicenseViewModel : ViewModel, IDataErrorInfo
    {
        /// <summary>
        /// Raised through OnRequestClose by ExitCommand, CloseCommand and a successful
        /// ExecuteProcessCommand.
        /// </summary>
        public event EventHandler<EventArgs> RequestClose;

        public ICommand ExitCommand { get; private set; }
        public ICommand BrowseCommand { get; private set; }

        /// <summary>
        /// Uses Telerik's DelegateCommand, unlike the other commands; the view's paste handler
        /// calls ExecutePasteCommand directly instead of going through it.
        /// </summary>
        public Telerik.Windows.Controls.DelegateCommand PasteCommand { get; private set; }
        public ICommand ProcessCommand { get; private set; }
        public ICommand CloseCommand { get; private set; }

        private readonly ILicensingService _licenseService;
        private readonly IMessageService _messageService;
        private readonly ILicenseDataStore _licenseDataStore;

        private string _enteredLicenseCode = string.Empty;
        private string _filePath = string.Empty;

        private bool _isShuttingDown;
        /// <summary>
        /// These two flags are written only by GetValidationErrorInfo and start false. FormValid
        /// therefore stays false until both properties have been validated. Validating one property
        /// reuses the cached flag of the other.
        /// </summary>
        private bool _filePathValid;
        private bool _enteredLicenseCodeValid;
        private bool _formValid;
        public bool FormValid
        {
            get
            {
                return _formValid;
            }

            set
            {
                _formValid = value;
                OnPropertyChanged(nameof(FormValid));
            }
        }

        public string EnteredLicenseCode
        {
            get
            {
                // Trimmed on every read, so validation, storage and license loading all see " ABC
                // " as "ABC", while the backing field keeps the raw text.
                return _enteredLicenseCode.Trim();
            }

            set
            {
                _enteredLicenseCode = value;
                OnPropertyChanged(nameof(EnteredLicenseCode));
            }
        }

        /// <summary>
        /// Read from the application setting on each access; callers raise PropertyChanged for it
        /// by hand after the setting may have changed.
        /// </summary>
        public bool IsGenerated => Properties.Settings.Default.CodeIsLocallyGenerated;

        /// <summary>
        /// Starts true, so closing the dialog counts as unlicensed until Initialise or a successful
        /// process clears it.
        /// </summary>
        public bool NoLicenseSet { get; set; } = true;

        /// <summary>
        /// Calls ValidateLicense on every read rather than caching a result.
        /// </summary>
        public bool IsLicensed => _licenseService.ValidateLicense() == Data.LicenseValidationResult.Licensed;

        public string FilePath
        {
            get
            {
                return _filePath;
            }

            set
            {
                _filePath = value;
                OnPropertyChanged(nameof(FilePath));
            }
        }

        public LicenseViewModel(ILicensingService licenseService, IMessageService messageService, ILicenseDataStore licenseDataStore)
        {
            Ensure.That(licenseService, "licenseService").IsNotNull();
            Ensure.That(messageService, "messageService").IsNotNull();
            Ensure.That(licenseDataStore, "licenseDataStore").IsNotNull();

            _licenseService = licenseService;
            _messageService = messageService;
            _licenseDataStore = licenseDataStore;
            InitializeCommands();
        }

        private void InitializeCommands()
        {
            ExitCommand = new DelegateCommand(ExecuteExitCommand);
            BrowseCommand = new DelegateCommand(ExecuteBrowseCommand);
            PasteCommand = new Telerik.Windows.Controls.DelegateCommand(ExecutePasteCommand);
            ProcessCommand = new DelegateCommand(ExecuteProcessCommand, CanExecuteProcessCommand);
            CloseCommand = new DelegateCommand(ExecuteCloseCommand);
        }

        /// <summary>
        /// Prefills the code only when a stored code exists that the user entered; a locally
        /// generated code is not put into the text box.
        /// </summary>
        internal void Initialise()
        {
            if (_licenseDataStore.HasLicenseCode() && !Properties.Settings.Default.CodeIsLocallyGenerated)
            {
                EnteredLicenseCode = _licenseDataStore.LicenseCode;
            }

            // An already valid license clears NoLicenseSet, so closing the dialog afterwards does
            // not shut the application down.
            if (_licenseService.ValidateLicense() == Data.LicenseValidationResult.Licensed)
            {
                NoLicenseSet = false;
            }
            OnPropertyChanged(nameof(IsGenerated));
        }

        internal void ExecuteExitCommand(object parameter)
        {
            OnRequestClose();
        }

        internal void ExecuteBrowseCommand(object parameter)
        {
            var openFileDialog = new OpenFileDialog()
            {
                Filter = Services.Properties.Resources.LicenseViewModelExecuteBrowseCommandDialogFilter + " (.ral)|*.ral"
            };
            var dialogResult = openFileDialog.ShowDialog(System.Windows.Application.Current.MainWindow);
            // ShowDialog returns a nullable bool; only an explicit true updates FilePath, and
            // cancelling leaves the previous path.
            if (dialogResult == true)
            {
                FilePath = openFileDialog.FileName;
            }
        }

        internal void ExecutePasteCommand(object parameter)
        {
            var textData = Clipboard.GetText(TextDataFormat.Text);
            // Removes every dash, so a pasted dashed GUID becomes the 32-digit form, which the
            // Guid check in validation still accepts.
            textData = textData.Replace("-", string.Empty);
            EnteredLicenseCode = textData;
        }

        internal bool CanExecuteProcessCommand(object parameter)
        {
            // FormValid is only recomputed as a side effect of validation queries for
            // EnteredLicenseCode or FilePath.
            return FormValid;
        }

        internal void ExecuteProcessCommand(object paramter)
        {
            // The whole file is read as text and the same content is used for both load attempts
            // and for storage.
            using (var fs = new StreamReader(FilePath))
            {
                var licenseData = fs.ReadToEnd();

                var usingDefaultCode = false;

                // First attempt, with the entered code; ValidateLicense then reports on the
                // license just loaded.
                _licenseService.LoadLicense(licenseData, EnteredLicenseCode, false, true);
                var validationResult = _licenseService.ValidateLicense();
                // If the entered code does not validate and the code was generated locally,
                // the license is loaded again with the stored license code.
                if (validationResult != Data.LicenseValidationResult.Licensed
                    && _licenseDataStore.HasLicenseData()
                    && Properties.Settings.Default.CodeIsLocallyGenerated)
                {
                    // Set before the retry and cleared again if the retry fails. In that case
                    // validationResult keeps the first attempt's result, so a mismatch with the
                    // entered code still shows the mismatch warning.
                    usingDefaultCode = true;
                    _licenseService.LoadLicense(licenseData, _licenseDataStore.LicenseCode, true, true);
                    var validationResult2 = _licenseService.ValidateLicense();
                    if (validationResult2 == Data.LicenseValidationResult.Licensed)
                    {
                        validationResult = validationResult2;
                    }
                    else
                    {
                        usingDefaultCode = false;
                    }
                }
                switch (validationResult)
                {
                    case Data.LicenseValidationResult.Licensed:
                        NoLicenseSet = false;

                        // Only a non-perpetual license shows the service's load message, as a
                        // warning.
                        if (!_licenseService.IsAPerpertualLicense())
                        {
                            _messageService.ShowWarning(_licenseService.GetLicensingLoadMessage());
                        }

                        _licenseDataStore.LicenseData = licenseData;

                        // When the stored code was used, the stored License Code
                        // and the locally generated switch are kept as they are
                        if (!usingDefaultCode)
                        {
                            // The entered code replaces the stored one and the locally generated
                            // flag is cleared, so a later Initialise prefills this code.
                            _licenseDataStore.LicenseCode = EnteredLicenseCode;
                            Properties.Settings.Default.CodeIsLocallyGenerated = false;
                        }
                        // Settings are saved on both paths, persisting the flag change when there
                        // is one.
                        Properties.Settings.Default.Save();

                        // Raised only after the license data and code are stored.
                        DomainEvents.Raise(new ResetAdaptorsAndAuthoritiesRequestedEvent());
                        OnPropertyChanged(nameof(IsGenerated));
                        OnRequestClose();
                        break;
                    case Data.LicenseValidationResult.NotLicensed:
                        // Each failure result leaves the dialog open and NoLicenseSet true, so a
                        // later close still shuts the application down.
                        NoLicenseSet = true;
                        _messageService.ShowWarning(Services.Properties.Resources.LicenseViewModelNotLicensedMessage);
                        break;
                    case Data.LicenseValidationResult.LicenseCodeMismatch:
                        NoLicenseSet = true;
                        _messageService.ShowWarning(Services.Properties.Resources.LicenseViewModelLicensedCodeMismatchMessage);
                        break;
                    case Data.LicenseValidationResult.LicenseFileExpired:
                        NoLicenseSet = true;
                        _messageService.ShowWarning(Services.Properties.Resources.LicenseViewModelLicenseFileExpireMessage);
                        break;
                    case Data.LicenseValidationResult.LicensePeriodExpired:
                        NoLicenseSet = true;
                        _messageService.ShowWarning(Services.Properties.Resources.LicenseViewModelLicensePeriodExpireMessage);
                        break;
                }
            }
            // Raised after every processing attempt that completes, whether it succeeded or not.
            DomainEvents.Raise(new BackstageStatusChangeRequestedEvent(false));
        }

        private void ExecuteCloseCommand(object parameter)
        {
            // The dialog is closed first; the shutdown then happens only if no license is set.
            OnRequestClose();
            ShutDownTheApplication();
        }

        internal void ShutDownTheApplication()
        {
            // _isShuttingDown keeps repeated calls from showing the warning or calling Shutdown a
            // second time.
            if (!NoLicenseSet || _isShuttingDown)
            {
                return;
            }
            _isShuttingDown = true;
            _messageService.ShowWarning(Services.Properties.Resources.LicenseViewModelNoLicenseMessage);
            System.Windows.Application.Current.Shutdown();
        }

        #region IDataErrorInfo implementation

        /// <summary>
        /// No object-level error; all errors are reported per property.
        /// </summary>
        public string Error => null;

        public string this[string columnName] => GetValidationErrorInfo(columnName);

        /// <summary>
        /// Returns an error message for EnteredLicenseCode or FilePath and null for anything else.
        /// Every call, known column or not, recomputes FormValid from the cached flags.
        /// </summary>
        private string GetValidationErrorInfo(string columnName)
        {
            string result = null;
            switch (columnName)
            {
                case "EnteredLicenseCode":
                    _enteredLicenseCodeValid = true;
                    if (!string.IsNullOrEmpty(EnteredLicenseCode))
                    {
                        try
                        {
                            // Used only as a format check and the parsed value is discarded; empty
                            // or non-GUID text marks the code invalid.
                            var completed = new Guid(EnteredLicenseCode);
                        }
                        catch (FormatException)
                        {
                            _enteredLicenseCodeValid = false;
                        }
                    }
                    else _enteredLicenseCodeValid = false;

                    if (!_enteredLicenseCodeValid)
                    {
                        result = Services.Properties.Resources.LicenseViewModelNotValidLicenseCode;
                    }
                    break;
                case "FilePath":
                    _filePathValid = true;
                    // An empty path fails File.Exists as well, so it gets the missing-file
                    // message.
                    if (!File.Exists(FilePath) || string.IsNullOrWhiteSpace(FilePath))
                    {
                        result = Services.Properties.Resources.LicenseViewModelFileDoesntExistmessage;
                        _filePathValid = false;
                    }
                    break;
                default:
                    break;
            }
            // A locally generated code does not need a valid entered code: with a valid path, an
            // empty code and IsGenerated true, FormValid is true, because processing can retry
            // with the stored code.
            FormValid = _filePathValid && (_enteredLicenseCodeValid || IsGenerated);
            return result;
        }
        #endregion       
        #region helper functions

        private void OnRequestClose()
        {
            RequestClose.Raise(this, new EventArgs());
        }

        #endregion
    }
}

/*
 * Backs an Essbase connection form: it holds the bindable fields (name, URL, server, application,
 * database, POV defaults) and wraps them in commands, while subclasses fill the server,
 * application and database lists and supply the connect, POV and save actions through abstract and
 * virtual hooks. Most field setters validate as they assign, and the selection setters call
 * On...Changed hooks that a subclass can use to load the next list. Connecting is a toggle: when
 * the form counts as connected, ConnectToWebServiceInternalAsync disconnects instead. Otherwise it
 * copies the form values into the connection, opens it on a background task under a busy token,
 * loads servers on success, and finally asks the connection to show its last open error. POV
 * defaults are read from the connection's Configuration into an Essbase_POVDefaults object, and
 * are written back only after the POV dialog is accepted.
 */
using System;
using System.Configuration;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Common;
using Common.Collections;
using Common.Commands;
using Common.ViewModelInfrastructure;
using DataAdaptors.Common.BaseClasses;
using DataAdaptors.Common.GenericDataConnection;
using EnsureThat;
using Essbase.Data.Exceptions;
using log4net;
using Unity;
using Services.Application.Contracts;
using Services.Application.Contracts.MessageService;

namespace Essbase.EssbaseConnectionForm
{
    // ReSharper disable once MemberCanBeInternal
    public abstract class EssbaseConnectionViewModelBase : ValidatableViewModel
    {
        // EXTERNAL DEPENDENCIES

        private readonly IBusyService _busyService;

        /// <summary>
        /// Protected so subclasses can raise messages directly; the base also routes ShowError and
        /// ShowMetadataLoadingFailedMessage through it.
        /// </summary>
        protected readonly IMessageService MessageService;

        // PRIVATE FIELDS (these should not be part of design-time instances)

        // These private fields are formatted this way to group them with form fields they correspond to

        private string                     _name = string.Empty;
        
        private string                     _url;
        /// <summary>
        /// Starts false, which ConnectToWebServiceInternalAsync reads as "connected" and answers by
        /// disconnecting, so a subclass must set it from the real connection state when loading.
        /// </summary>
        private bool                       _isDisconnected;

        private string                     _selectedServer;
        private string                     _manualServer;

        private string                     _selectedApplication;
        private string                     _selectedDatabase;

        private Essbase_POVDefaults        _povDefaults;

        private bool                       _doesAllowDuplicateMembers;

        /// <summary>
        /// Defaults to true; this class only reads and writes it through the property.
        /// </summary>
        private bool                       _isMaxLSupported = true;

        // CTOR

        protected EssbaseConnectionViewModelBase(EssbaseConnectionEditorViewModel parent,
                                        IMessageService messageService,
                                        IBusyService busyService)
        {
            // Each guard throws before any field is assigned, so a null dependency stops
            // construction outright.
            Ensure.That( parent,         nameof(parent) )        .IsNotNull();
            Ensure.That( messageService, nameof(messageService) ).IsNotNull();
            Ensure.That( busyService,    nameof(busyService) )   .IsNotNull();

            Parent                   = parent;
            MessageService           = messageService;
            _busyService             = busyService;

            // Each command pairs a Do method with its Can predicate; CancelCommand is built
            // without a can-execute check.
            ConnectToWebServiceCommand    = new AsyncRelayCommand(DoConnectToWebServiceAsync, CanConnectToWebService);
            ApplyServerCommand            = new AsyncRelayCommand(DoApplyServer, CanApplyServer);
            SetPovDefaultsCommand         = new AsyncRelayCommand(DoSetPovDefaultsAsync, CanSetPovDefaults);
            CancelCommand                 = new AsyncRelayCommand(DoCancel);
            SaveCommand                   = new AsyncRelayCommand(DoSaveAsync, CanSave);
        }

        /// <summary>
        /// Supplies the shared URL list, the connection list used for name uniqueness and
        /// FinishEditing for cancel.
        /// </summary>
        public EssbaseConnectionEditorViewModel Parent { get; }

        // ABSTRACT MEMBERS

        /// <summary>
        ///     The content of the button that will save the connection.
        ///     Changes if we are in Edit mode, otherwise shows Save.
        /// </summary>
        public abstract string SaveButtonText { get; }

        // PROTECTED METHODS

        protected abstract void LoadServers( EssbaseDataConnection connection );
        protected abstract void LoadApplications( EssbaseDataConnection connection );
        protected abstract void LoadDatabases( EssbaseDataConnection connection );

        // BINDABLE PROPERTIES (passive data)

        public string Name
        {
            get { return _name; }
            set { SetAndValidateValue( ref _name, value, nameof(Name) ); }
        }

        /// <summary>
        /// The same collection instance as the parent's, so SaveUrlToSettings adding a URL here
        /// also updates the parent's list.
        /// </summary>
        public SyncObservableCollection<string> AvailableUrls => Parent.AvailableUrls;
        public string UrlExample { get; } = "https://server01.example";
        public string Url
        {
            get { return _url; }
            set { SetAndValidateValue( ref _url, value, nameof(Url) ); }
        }

        public bool IsDisconnected
        {
            get { return _isDisconnected; }
            set
            {
                // The hook runs only when SetValue reports a change, so assigning the current
                // value again does not re-trigger it.
                if ( ! SetValue( ref _isDisconnected, value, nameof(IsDisconnected) ) )
                    return;
                OnIsDisconnectedChanged();
            }
        }

        /// <summary>
        /// Read from app settings on each get; servers are shown unless the legacy connection
        /// method is switched on.
        /// </summary>
        public bool DoesSupportServers => ! CustomAppSettingsSectionBase<EssbaseAppSettings>.Current.UseLegacyEssbaseConnectionMethod;

        public bool IsMaxLSupported
        {
            get { return _isMaxLSupported; }
            set { SetValue( ref _isMaxLSupported, value, nameof(IsMaxLSupported) ); }
        }

        public string SelectedServer
        {
            get { return _selectedServer; }
            set
            {
                // The hook OnSelectedServerChanged is passed in so a subclass can reload
                // applications when the server changes.
                SetAndValidateValue( ref _selectedServer, value, OnSelectedServerChanged, nameof(SelectedServer) );
                // The validator uses the Servers collection, not a bindable field, so we must manually revalidate
                ValidateAllAsync();
            }
        }

        /// <summary>
        /// Read by the validator's BeNotEmptyWhenNoServers rule: while it has items, ManualServer
        /// may stay empty.
        /// </summary>
        public SyncObservableCollection<string> Servers { get; } = new SyncObservableCollection<string>();

        public string ManualServer
        {
            get { return _manualServer; }
            set { SetAndValidateValue( ref _manualServer, value, nameof(ManualServer) ); }
        }

        // Bindable commands must me marked "public"

        public ICommand ApplyServerCommand { get; }

        public string SelectedApplication
        {
            get { return _selectedApplication; }
            // Goes through OnSelectedApplicationChanged so a subclass can refill Databases for the
            // new application.
            set { SetAndValidateValue( ref _selectedApplication, value, OnSelectedApplicationChanged, nameof(SelectedApplication) ); }
        }

        public SyncObservableCollection<string> Applications { get; } = new SyncObservableCollection<string>();

        public string SelectedDatabase
        {
            get { return _selectedDatabase; }
            set { SetAndValidateValue( ref _selectedDatabase, value, OnSelectedDatabaseChanged, nameof(SelectedDatabase) ); }
        }

        public SyncObservableCollection<string> Databases { get; } = new SyncObservableCollection<string>();

        public Essbase_POVDefaults PovDefaults
        {
            get { return _povDefaults; }
            set
            {
                // ReSharper disable once ExplicitCallerInfoArgument
                if ( ! SetValue( ref _povDefaults, value, nameof(PovDefaults) ) )
                    return;
                // PovDefaultsFormatted is derived from this object, so bindings to it are told to
                // refresh whenever the reference changes.
                OnPropertyChanged( nameof(PovDefaultsFormatted) );
            }
        }

        public bool DoesAllowDuplicateMembers
        {
            get { return _doesAllowDuplicateMembers; }
            set { SetValue( ref _doesAllowDuplicateMembers, value, nameof(DoesAllowDuplicateMembers) ); }
        }

        /// <summary>
        /// Null while no POV defaults are loaded, for example after LoadPovDefaults receives a null
        /// connection.
        /// </summary>
        public string PovDefaultsFormatted => PovDefaults?.GetAllDimensionNames();

        // BINDABLE PROPERTIES (computed)

        protected string SelectedCube => SelectedApplication + "." + SelectedDatabase;

        // BINDABLE COMMANDS

        public ICommand ConnectToWebServiceCommand   { get; }

        public ICommand SetPovDefaultsCommand        { get; }

        public ICommand CancelCommand                { get; }
        public ICommand SaveCommand                  { get; }

        // BINDABLE COMMAND CALLABLE METHODS

        // IF COMMAND THEN ...

        // DoConnectToWebServiceAsync


        private bool CanConnectToWebService()
        {
            // Note: Server list validated separately
            return IsValid( nameof(Url) );
        }

        // ReSharper disable once MemberCanBePrivate.Local
        protected virtual Task DoConnectToWebServiceAsync() => CompletedTask;


        // DoApplyServer

        private void DoApplyServer()
        {
            // An exception while applying, such as one thrown from a subclass's
            // OnSelectedServerChanged, clears the selection and shows the exception message rather
            // than propagating.
            try
            {
                SelectedServer = ManualServer;
            } 
            catch ( Exception ex )
            {
                SelectedServer = null;
                MessageService.ShowError( ex.Message );          
            }
        }

        private bool CanApplyServer()
        {
            // Whitespace-only input counts as empty, so the apply command stays disabled until
            // real text is typed.
            return !string.IsNullOrWhiteSpace( ManualServer );
        }


        // DoSetPovDefaults

        private bool CanSetPovDefaults()
        {
            // Note: While validation is done outside of the commands, we need to validate the dimension selection again here
            return IsValid( nameof(SelectedDatabase) );
        }

        // ReSharper disable once MemberCanBePrivate.Local
        protected virtual Task DoSetPovDefaultsAsync() => CompletedTask;


        // ENDIF COMMAND THEN ...

        // BINDABLE COMMANDS DIRECT

        // Cancel/Save

        private void DoCancel() => Parent.FinishEditing();

        /// <summary>
        /// Depends on the latest validation results, so Save stays disabled while any rule reports
        /// an error.
        /// </summary>
        private bool CanSave() => !HasErrors;

        // ReSharper disable once MemberCanBePrivate.Local
        protected virtual Task DoSaveAsync() => CompletedTask;


        // CALLABLE IMPLEMENTATIONS

        protected virtual void OnIsDisconnectedChanged()
        {
        }

        /// <summary>
        /// Empty by default; subclasses override these hooks to react to selection changes.
        /// </summary>
        protected virtual void OnSelectedServerChanged()
        {
        }

        protected virtual void OnSelectedDatabaseChanged() 
        {
        }

        protected virtual void OnSelectedApplicationChanged()
        {
        }

        // UTILITY METHODS (private)

        protected void LoadPovDefaults( EssbaseDataConnection connection )
        {
            // With no connection, the POV defaults are cleared rather than left over from an
            // earlier load.
            if ( connection == null )
            {
                PovDefaults = null;
                return;
            }

            // A new object is created on each load, so values from a previous connection cannot
            // survive for mapping types that have nothing saved.
            PovDefaults = new Essbase_POVDefaults();

            foreach ( var mappingType in EssbaseDataAdaptor.MappingTypes )
            {
                SetPovBasedOnMappingType( connection, mappingType );
            }

            // Needed because SetPovBasedOnMappingType mutates the object after the PovDefaults
            // setter has already raised its change notice.
            OnPropertyChanged( nameof(PovDefaultsFormatted) );
        }

        /// <summary>
        /// The connection is fetched through the delegate each time it is needed, not captured
        /// once; after the busy token is released, the connection's last open error is shown
        /// whether or not the open succeeded.
        /// </summary>
        protected async Task ConnectToWebServiceInternalAsync(Func<EssbaseDataConnection> getConnection)
        {
            if ( !IsDisconnected )
            {
                // When already connected the command acts as a disconnect, so the same button
                // toggles the state.
                DisconnectFromWebService( getConnection );
                return;
            }

            var connection = getConnection.Invoke();
            // The busy indicator stays up until the using block ends, covering both the open and
            // the server load.
            using ( var busyToken = GetBusyStateToken( Properties.Resources.BusyIndicatorDefaultText ) )
            {
                // Null-conditional, so a null Name stays null; otherwise the trimmed value is
                // stored.
                connection.Name              = Name?.Trim();

                // The state is reset only when the URL actually changed, forcing the next open to
                // reach the new address; an unchanged URL keeps the current state.
                if ( connection.URL != Url )
                {
                    connection.URL               = Url;
                    connection.ConnectionState   = Enums.EssbaseConnectionState.ConnectionClosed;
                }

                // If this form used to cancel the login process, unset it here as we WANT to allow a login
                connection.LoginInfo.IsCancelledLoggingProcess = false;

                // Runs on the thread pool so the UI stays responsive; metadata loading is set to
                // None, so only the server connection is opened here.
                await Task.Run(()=> connection.OpenConnectionToServer( Data.MetadataLoadingType.None, true, busyToken.State ));
            
                // A fingerprint mismatch alone still counts as connected, so the user can continue
                // and pick a server.
                if ( connection.ConnectionState == Enums.EssbaseConnectionState.ConnectionOpen ||
                     connection.ConnectionMetadataStatus == Enums.EssbaseConnectionStatus.FingerPrintMismatchOnly )
                {
                    // Note: Indicate we are connected before we load the server names because
                    //       connecting to the DB and loading all metadata may take a while (or maybe even throw)

                    IsDisconnected = false;

                    // Servers are loaded on a background task as well, from a fresh connection
                    // fetched through the delegate.
                    await Task.Run(() => LoadServers( getConnection.Invoke() ) );
                }

                // Makes WPF query every command's can-execute again, since IsDisconnected and the
                // server list may have changed.
                System.Windows.Input.CommandManager.InvalidateRequerySuggested();
            
            }

            // Ideally this should not form part of the IDataAdaptorUI interface
            // But this is easier to do at present and it ties in with exception handling retry logic (the pre-connect form isn't shown)
            connection.TryShowLastOpenConnectionError(); 
        }

        /// <summary>
        /// The busy indicator covers only the dimension download; it is released before the modal
        /// dialog opens. Essbase errors show their own message after the generic text, while any
        /// other exception shows only the generic text; both are logged with full details.
        /// </summary>
        protected async Task SetPovDefaultsAsync( EssbaseDataConnection connection )
        {
            try
            {
                using ( GetBusyStateToken( Properties.Resources.BusyIndicatorDownloadingDimensionsText ) )
                {
                    await connection.LoadDimensionsAsync();
                }

                InvokeEssbasePovDefaultsDialog( connection );
            }
            catch ( EssbaseException ex )
            {
                Log.Error( $"An Essbase error occurred during loading dimensions:\n{ex}" );
                ShowError( $"{Properties.Resources.EssbaseConnectionEditorViewModelLoadingDimensionsErrorMessage}\n{ex.Message}" );
            }
            catch ( Exception ex )
            {
                Log.Error( $"An unknown occurred during loading dimensions:\n{ex}");
                ShowError( Properties.Resources.EssbaseConnectionEditorViewModelLoadingDimensionsErrorMessage );
            }
        }

        // USEABILITY METHODS

        protected BusyStateToken GetBusyStateToken( string message )
        {
            // A fixed key, so every busy token from these forms uses the same busy state name.
            return _busyService.GetBusyStateToken( "DataConnectionManagerBusyState", message );
        }

        protected void ShowError( string message )
        {
            MessageService.ShowError( message );
        }

        protected void ShowMetadataLoadingFailedMessage()
        {
            MessageService.ShowWarning( Properties.Resources.EssbaseConnectionEditorViewModelErrorOnLoadingMetadataMessage );
        }

        protected void SaveUrlToSettings( string url )
        {
            var urlTrimmed = url.Trim();

            var existingURLs = Essbase.Properties.Settings.Default.EssbaseURLs;

            // The first URL ever saved is stored on its own and is not added to AvailableUrls
            // here.
            if (string.IsNullOrWhiteSpace(existingURLs))
            {
                Essbase.Properties.Settings.Default.EssbaseURLs = urlTrimmed;
            }
            else
            {
                var arrPreviousEssbaseURLArray = existingURLs.Split( ',' );
                // The match is exact and case-sensitive, so a URL that is already stored returns
                // before anything is written or saved.
                if ( arrPreviousEssbaseURLArray.Contains( urlTrimmed ) )
                {
                    return;
                }

                Essbase.Properties.Settings.Default.EssbaseURLs += "," + urlTrimmed;

                AvailableUrls.Add( urlTrimmed );
            }

            // Persists the user settings; the duplicate case returned earlier and never reaches
            // this.
            Essbase.Properties.Settings.Default.Save();
        }

        // PRIVATE HELPER METHODS

        private void SetPovBasedOnMappingType(EssbaseDataConnection connection, global::Data.MappingIdentifierType mappingType)
        {
            // Each mapping type has its own configuration key for the saved unique name; the value
            // may be empty when nothing was saved.
            var dimensionUniqueName = connection.Configuration[ EssbasePov.GetUniqName( mappingType ) ];
            var dimensionName       = GetPovDimensionsName(connection, mappingType, dimensionUniqueName);
            var dimensionInComboBox = connection.TryGetDimensionFromDimensionCache( dimensionUniqueName );

            // Found in the dimension cache: the dimension counts as valid only when it is not a
            // static dimension.
            if ( dimensionInComboBox != null )
            {
                // Set edit view model values
                SetEditPovValues( mappingType, dimensionUniqueName, dimensionName, !dimensionInComboBox.IsStaticDimension );
            }
            else
            {
                // Set edit view model dimension name
                // Only set this if some pov saved, we should keep the default value to not show any invalid data information
                if (!string.IsNullOrWhiteSpace(dimensionUniqueName))
                {
                    // Not in the cache but a value was saved: the name is kept for display and
                    // marked invalid. An empty saved value leaves the fresh defaults untouched.
                    SetEditPovInvalid(mappingType, dimensionName);
                }
            }
        }

        /// <summary>
        /// Prefers the display name stored in Configuration and falls back to the cached
        /// dimension's name for the unique name.
        /// </summary>
        private string GetPovDimensionsName( EssbaseDataConnection connection, global::Data.MappingIdentifierType mappingType, string dimensionUniqueName )
        {
            var dimensionName = connection.Configuration[ EssbasePov.GetName( mappingType ) ];
            // Use name if it´s specified to show it in the textbox, otherwise try to get the name from the dimension cache
            return !string.IsNullOrWhiteSpace( dimensionName ) 
                       ? dimensionName
                       : GetDimensionNameFromUniqueName( dimensionUniqueName, connection.DimensionsCache );
        }

        /// <summary>
        /// Returns an empty string, never null, when the unique name is not in the cache.
        /// </summary>
        private string GetDimensionNameFromUniqueName( string dimensionUniqueName, EssbaseDimensionCache dimensionsCache )
        {
            return dimensionsCache.TryGetByUniqueName( dimensionUniqueName )?.CustomDimension.Name 
                ?? string.Empty;
        }

        private void SetEditPovValues( global::Data.MappingIdentifierType mappingType, string dimensionUniqueName, string dimensionName, bool isValid )
        {
            PovDefaults.SetDimensionUniqueName( mappingType, dimensionUniqueName );
            PovDefaults.SetDimensionName( mappingType, dimensionName );
            PovDefaults.SetIsDimensionValid( mappingType, isValid );
        }

        private void SetEditPovInvalid( global::Data.MappingIdentifierType mappingType, string dimensionName )
        {
            PovDefaults.SetDimensionName( mappingType, dimensionName );
            PovDefaults.SetIsDimensionValid( mappingType, false );
        }
        
        /// <summary>
        /// Marks the form disconnected first, then closes the connection, clears the stored
        /// password and empties the server list so no stale servers stay selectable.
        /// </summary>
        private void DisconnectFromWebService(Func<EssbaseDataConnection> getConnection)
        {
            IsDisconnected = true;

            var connection = getConnection.Invoke();
            connection.ConnectionState   = Enums.EssbaseConnectionState.ConnectionClosed;
            connection.LoginInfo.Password = null;

            // Only reset the cube name if we do not have a fingerprint to display (if we do it is hardly a priority)
            if ( ! connection.HasStoredFingerprint() )
                connection.CubeName = null;

            Servers.Clear();
            CommandManager.InvalidateRequerySuggested();
        }

        private void InvokeEssbasePovDefaultsDialog( EssbaseDataConnection connection)
        {
            var essbasePovDefaultDialog = CreateEssbasePovDefaultDialog(connection);

            // ShowDialog returns a nullable bool; false or null both leave the POV defaults and
            // the configuration unchanged.
            var dialogResult = essbasePovDefaultDialog.ShowDialog();
            if ( dialogResult != true ) 
                return;

            foreach ( var mappingType in EssbaseDataAdaptor.MappingTypes )
            {
                var selectedDimension = essbasePovDefaultDialog.EssbasePOVDefaultViewModel.GetSelectedDimension( mappingType );
                var dimensionUniqueName = selectedDimension.UniqueName;
                // A blank selection gets an empty name instead of the blank entry's text.
                var dimensionName       = selectedDimension.IsBlank 
                    ? string.Empty
                    : selectedDimension.Name;

                PovDefaults.SetDimensionUniqueName( mappingType, dimensionUniqueName );
                PovDefaults.SetDimensionName( mappingType, dimensionName );
                // Every dimension picked in the dialog is marked valid, replacing any invalid
                // flags set during LoadPovDefaults.
                PovDefaults.SetIsDimensionValid( mappingType, true );

                // The stored value comes from PovDefaults, not straight from the dialog, and the
                // display name is saved only when that stored unique name is non-blank, so the two
                // keys stay consistent.
                var essbasePovDefaultToStore = PovDefaults.GetDimensionUniqueNameToStore( mappingType );
                connection.Configuration[ EssbasePov.GetUniqName( mappingType ) ] = essbasePovDefaultToStore;
                connection.Configuration[ EssbasePov.GetName( mappingType ) ]     = string.IsNullOrWhiteSpace( essbasePovDefaultToStore ) 
                    ? string.Empty
                    : dimensionName;
            }

            // The mutations above do not replace the PovDefaults reference, so the formatted text
            // is refreshed explicitly.
            OnPropertyChanged( nameof(PovDefaultsFormatted) );
        }

        private EssbasePOVDefaultDialog.EssbasePOVDefaultDialog CreateEssbasePovDefaultDialog( EssbaseDataConnection connection )
        {
            var essbasePovDefaultDialog = new EssbasePOVDefaultDialog.EssbasePOVDefaultDialog();
            essbasePovDefaultDialog.Initialise();
            essbasePovDefaultDialog.EssbasePOVDefaultViewModel.LoadInformation( connection );
            // Owned by the application's main window, so the modal dialog stays on top of it.
            essbasePovDefaultDialog.Owner = System.Windows.Application.Current.MainWindow;
            return essbasePovDefaultDialog;
        }

        // CONSTANTS

        private static readonly Task CompletedTask = Task.FromResult( false );

        /// <summary>
        /// Shared by subclasses and keyed to the EssbaseConnectionEditorViewModel type, so entries
        /// appear under that logger name.
        /// </summary>
        protected static readonly ILog Log = LogManager.GetLogger( typeof(EssbaseConnectionEditorViewModel) );
    }
}

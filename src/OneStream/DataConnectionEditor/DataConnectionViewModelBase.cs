/*
 * Base view model for editing one OneStream data connection: it holds the binding, application,
 * scenario type, cube and POV defaults that the user picks, validates them, and runs the connect,
 * set-POV-defaults, save and cancel commands through injected services. ConnectInternal pings the
 * server with an Azure AD token and shows the log-in dialog. On success it loads scenario types
 * and cubes off the UI thread, picks first choices, and records the server and application as
 * known in user settings. TrySavePropertiesToConnectionAsync copies the choices onto the
 * connection, loading metadata and prompting for POV defaults only when these are missing. The
 * saved known servers feed OnBindingChanged's application suggestions; KnownServers stays empty
 * until LoadKnownServers runs. Derived classes supply the save, connect and set-POV-defaults
 * actions and the save button text.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Common.Commands;
using Common.ViewModelInfrastructure;
using DataAdaptors.Common.BaseClasses;
using DataAdaptors.Common.Properties;
using EnsureThat;
using OneStream.Models;
using OneStream.LogIn;
using OneStream.Services;
using OneStream.SetPovDefaults;
using OneStream.Bindings;
using Services.Application.Contracts;
using Services.Application.Contracts.MessageService;
using Common.Extensions;

namespace OneStream.DataConnectionEditor
{
    /// <summary>
    /// Validation comes from ValidatableViewModel; each editable property is assigned through
    /// SetAndValidateValue, whose bool result the setters below treat as "value changed".
    /// </summary>
    abstract class DataConnectionViewModelBase : ValidatableViewModel
    {
        private readonly IBusyService _busyService;
        private readonly IInteractionDialogService _interactionDialogService;
        private readonly IAzureAdService _azureAdService;
        private readonly IOneStreamApiService _oneStreamApiService;
        private readonly IBindingService _bindingService;
        private readonly Func<CreateBindingViewModel> _createBindingViewModelFactory;
        private string _application = string.Empty;
        private string _name = string.Empty;
        private string _scenarioType = string.Empty;
        /// <summary>
        /// ConnectInternal reads this as a toggle: when false it disconnects, when true it
        /// connects. It is set true by Disconnect and recomputed from the connection state after
        /// log-in.
        /// </summary>
        private bool _isDisconnected;
        private OneStreamCube _cube;
        private OneStreamBinding _binding;

        protected DataConnectionViewModelBase(DataConnectionEditorViewModel parent,
                                              IBusyService busyService,
                                              IInteractionDialogService interactionDialogService,
                                              IMessageService messageService,
                                              IAzureAdService azureAdService,
                                              IOneStreamApiService oneStreamApiService,
                                              IBindingService bindingService,
                                              Func<OneStreamDataConnection, LogInViewModel> logInViewModelFactory,
                                              Func<CreateBindingViewModel> createBindingViewModelFactory)
        {
            Ensure.That(parent, nameof(parent)).IsNotNull();
            Ensure.That(busyService, nameof(busyService)).IsNotNull();
            Ensure.That(interactionDialogService, nameof(interactionDialogService)).IsNotNull();
            Ensure.That(messageService, nameof(messageService)).IsNotNull();
            Ensure.That(azureAdService, nameof(azureAdService)).IsNotNull();
            Ensure.That(oneStreamApiService, nameof(oneStreamApiService)).IsNotNull();
            Ensure.That(bindingService, nameof(bindingService)).IsNotNull();
            Ensure.That(logInViewModelFactory, nameof(logInViewModelFactory)).IsNotNull();
            Ensure.That(createBindingViewModelFactory, nameof(createBindingViewModelFactory)).IsNotNull();

            Parent = parent;
            _busyService = busyService;
            _interactionDialogService = interactionDialogService;
            MessageService = messageService;
            _azureAdService = azureAdService;
            _oneStreamApiService = oneStreamApiService;
            _bindingService = bindingService;
            _createBindingViewModelFactory = createBindingViewModelFactory;
            // Connect is enabled only while Application passes validation, Set POV Defaults only
            // while connected, and Save only while there are no validation errors.
            CreateBindingCommand = new AsyncRelayCommand(DoCreateBinding);
            DeleteBindingCommand = new AsyncRelayCommand<OneStreamBinding>(DoDeleteBinding);
            ConnectCommand = new AsyncRelayCommand(DoConnectAsync, CanConnect);
            SetPovDefaultsCommand = new AsyncRelayCommand(DoSetPovDefaultsAsync, CanSetPovDefaults);
            CancelCommand = new AsyncRelayCommand(DoCancel);
            SaveCommand = new AsyncRelayCommand(DoSaveAsync, CanSave);
        }

        public DataConnectionEditorViewModel Parent { get; }
        public string Name
        {
            get => _name;
            set => SetAndValidateValue(ref _name, value);
        }
        public ObservableCollection<OneStreamBinding> Bindings { get; } = new ObservableCollection<OneStreamBinding>();
        public OneStreamBinding Binding
        {
            get => _binding;
            // OnBindingChanged is passed here so that the application suggestions follow the newly
            // selected binding's server.
            set => SetAndValidateValue(ref _binding, value, OnBindingChanged);
        }
        /// <summary>
        /// Filled from user settings by LoadKnownServers and rewritten by SaveSettings; used only
        /// to suggest applications for a binding's server URL.
        /// </summary>
        private ObservableCollection<KnownServer> KnownServers { get; } = new ObservableCollection<KnownServer>();
        public ObservableCollection<string> KnownApplications { get; } = new ObservableCollection<string>();
        public string Application
        {
            get => _application;
            set => SetAndValidateValue(ref _application, value);
        }
        public ObservableCollection<string> ScenarioTypes { get; } = new ObservableCollection<string>();

        public string ScenarioType
        {
            get => _scenarioType;
            set
            {
                // Unchanged values return early, so the POV defaults are kept. A real change
                // discards defaults chosen for the old scenario type, and saving can then prompt
                // for new ones.
                if (!SetAndValidateValue(ref _scenarioType, value)) return;
                PovDefaults.Single().Clear();
            }
        }

        public ObservableCollection<OneStreamCube> Cubes { get; } = new ObservableCollection<OneStreamCube>();
        public OneStreamCube Cube
        {
            get => _cube;
            set
            {
                if (!SetAndValidateValue(ref _cube, value)) return;
                PovDefaults.Single().Clear();
            }
        }
        /// <summary>
        /// Holds exactly one PovDefaultsViewModel for its whole lifetime; every member reaches it
        /// through Single().
        /// </summary>
        public IReadOnlyCollection<PovDefaultsViewModel> PovDefaults { get; } = new[] { new PovDefaultsViewModel() };
        public bool IsDisconnected
        {
            get => _isDisconnected;
            set
            {
                if (!SetAndValidateValue(ref _isDisconnected, value)) return;
                OnIsDisconnectedChanged();
            }
        }
        public ICommand CreateBindingCommand { get; }
        public ICommand DeleteBindingCommand { get; }
        public ICommand ConnectCommand { get; }
        public ICommand CancelCommand { get; }
        public ICommand SetPovDefaultsCommand { get; }
        public ICommand SaveCommand { get; }

        protected IMessageService MessageService { get; }

        private void DoCreateBinding()
        {
            CreateBindingViewModel createBindingViewModel = _createBindingViewModelFactory();
            // A dismissed or cancelled dialog returns false and leaves the binding list as it was.
            bool result = _interactionDialogService.TryRaiseConfirmation("OneStreamCreateBindingViewDialog",
                                                                             createBindingViewModel,
                                                                             Properties.Resources.CreateBindingDialogTitle);
            if (!result)
            {
                return;
            }
            LoadBindings();
        }

        private void DoDeleteBinding(OneStreamBinding binding)
        {
            MessageBoxResult result = MessageService.ShowYesNoWarningQuestion(String.Format(Properties.Resources.FormDeleteBindingWarning, binding.Name), false);
            if (result != MessageBoxResult.Yes)
            {
                return;
            }
            // Deletion is by name only. The reload then restores the selection by name and type,
            // so deleting the selected binding leaves Binding null.
            _bindingService.DeleteBinding(binding.Name);
            LoadBindings();
        }

        private bool CanSave() => !HasErrors;

        protected virtual Task DoSaveAsync() => Task.CompletedTask;

        private void DoCancel() => Parent.FinishEditing();

        protected virtual Task DoConnectAsync() => Task.CompletedTask;

        private bool CanConnect() => IsValid(nameof(Application));

        protected bool CanSetPovDefaults()=> !IsDisconnected;

        protected async Task ConnectInternal(OneStreamDataConnection connection)
        {
            // The same command both connects and disconnects: while connected, a call only closes
            // the connection.
            if (!IsDisconnected)
            {
                Disconnect(connection);
                return;
            }

            connection.Name = Name.Trim();
            connection.Binding = Binding;
            connection.Application = Application.Trim();
            // Clears any cancellation left from an earlier log-in so that the dialog can run
            // again.
            connection.LoginInfo.IsCancelledLoggingProcess = false;

            // The busy indicator is released when the using block exits, including the early
            // return after a failed ping.
            using (GetBusyStateToken(Resources.LogInDialogBusyMessage))
            {
                try
                {
                    // Only an InvalidOperationException escapes PingServerAsync, so other ping
                    // failures are ignored and log-in still proceeds.
                    await PingServerAsync();
                }
                catch(Exception ex)
                {
                    MessageService.ShowError(ex.Message);
                    return;
                }
                connection.ShowLogInDialog();
                // Log-in is judged only by the connection state after the dialog closes: Closed
                // means still disconnected.
                IsDisconnected = connection.State == ConnectionState.Closed;
                if(!IsDisconnected)
                {
                    ScenarioTypes.Clear();
                    Cubes.Clear();
                    try
                    {
                        // The service calls run on the thread pool. Each await resumes on the
                        // captured context, so the observable collections are filled from the
                        // continuation. Cubes are sorted by Label.
                        IReadOnlyList<string> scenarioTypes = await Task.Run(() => GetScenarioTypes(connection));
                        ScenarioTypes.AddRange(scenarioTypes);
                        IReadOnlyList<OneStreamCube> cubes = await Task.Run(() => GetCubes(connection));
                        Cubes.AddRange(cubes.OrderBy(c => c.Label).ToList());
                    }
                    catch(OneStreamMissingAdapterException ex)
                    {
                        Disconnect(connection);
                        MessageService.ShowError(String.Format(Properties.Resources.MissingScenarioTypesOrCubesAdapterExceptionText, ex.AdapterName));
                    }
                    ScenarioType = ScenarioTypes.FirstOrDefault();
                    // Prefers a top-level cube and otherwise takes the first cube. Both choices
                    // are null when the lists are empty.
                    Cube = Cubes.FirstOrDefault(c => c.IsTopLevelCube) ?? Cubes.FirstOrDefault();
                    ValidateAllAsync();
                    // Records the binding's server URL and the application as known, even after a
                    // missing-adapter failure above.
                    SaveSettings();
                }
            }
        }

        /// <summary>
        /// Rebuilds the list from the binding service. It keeps the current selection by matching
        /// name and type, and auto-selects only when nothing was selected and exactly one binding
        /// exists.
        /// </summary>
        protected void LoadBindings()
        {
            OneStreamBinding currentBinding = Binding;
            Bindings.Clear();
            Bindings.AddRange(_bindingService.GetBindings());
            if(currentBinding != null)
            {
                Binding = Bindings.FirstOrDefault(b => b.Name == currentBinding.Name && b.Type == currentBinding.Type);
                return;
            }
            if(Bindings.Count == 1)
            {
                Binding = Bindings.Single();
            }
        }

        private async Task PingServerAsync()
        {
            try
            {
                // The token is fetched for the same Binding before the ping.
                await _oneStreamApiService.PingServerAsync(Binding, Application, await _azureAdService.GetTokenAsync(Binding));
            }
            catch(Exception ex)
            {
                // Swallows every other exception type; only InvalidOperationException reaches the
                // caller.
                if(ex is InvalidOperationException)
                {
                    throw;
                }
            }
        }

        protected void LoadKnownServers()
        {
            KnownServers.Clear();
            KnownServers.AddRange(KnownServerCollection.Deserialize(Properties.Settings.Default.KnownServers));
        }

        protected IReadOnlyList<OneStreamCube> GetCubes(OneStreamDataConnection connection)
        {
            // A closed connection yields an empty list without calling the API service.
            if (connection.State == ConnectionState.Closed) return new List<OneStreamCube>();
            return _oneStreamApiService.GetCubes(connection);
        }

        protected IReadOnlyList<string> GetScenarioTypes(OneStreamDataConnection connection)
        {
            if (connection.State == ConnectionState.Closed) return new List<string>();
            return _oneStreamApiService.GetScenarioTypes(connection);
        }

        protected IDisposable GetBusyStateToken(string message)
        {
            // Every busy message from this view model uses the same busy-state key.
            return _busyService.GetBusyStateToken("DataConnectionManagerBusyState", message);
        }

        /// <summary>
        /// Expects Cube to be set, since its Name is read. Returns false if metadata loading fails
        /// or the POV dialog is cancelled. Known servers are saved only on full success.
        /// </summary>
        protected async Task<bool> TrySavePropertiesToConnectionAsync(OneStreamDataConnection connection)
        {
            connection.Name = Name.Trim();
            connection.ScenarioType = ScenarioType;
            connection.Cube = Cube.Name;
            // Metadata is loaded only when the connection has none yet; existing metadata is
            // reused as-is.
            if(connection.Metadata == null)
            {
                if (!await TryUpdateMetadataAsync(connection))
                {
                    return false;
                }
            }
            // The POV dialog opens only when no defaults have been chosen, for example after
            // ScenarioType or Cube changed and cleared them.
            if (PovDefaults.Single().IsEmpty())
            {
                if (!await TrySetPovsAsync(connection))
                {
                    return false;
                }
            }
            SaveSettings();
            return true;
        }

        private async Task<bool> TryUpdateMetadataAsync(OneStreamDataConnection connection)
        {
            using (GetBusyStateToken(Resources.LoadingMetadataBusyMessage))
            {
                // TryLoadMetadata runs off the UI thread. On failure the connection's LastError is
                // appended to the message.
                if (!await Task.Run(connection.TryLoadMetadata))
                {
                    MessageService.ShowError(Resources.LoadingMetadataError + Environment.NewLine + connection.LastError);
                    return false;
                }
            }
            return true;
        }

        private void OnBindingChanged()
        {
            // Application is read before and written back after the suggestions are cleared, so
            // the value the user entered survives the clear.
            string currentApplication = Application;
            KnownApplications.Clear();
            Application = currentApplication;
            // Looks up the new binding's server URL among known servers; a null binding passes a
            // null URL to HasName.
            KnownServer knownServer = KnownServers.FirstOrDefault(s => s.HasName(Binding?.OneStreamServerUrl));
            if (knownServer == null || !knownServer.Applications.Any())
            {
                return;
            }
            KnownApplications.AddRange(knownServer.Applications);
            if (String.IsNullOrWhiteSpace(Application))
            {
                // Fills in the first known application only when none is entered. For example,
                // with known apps "A" and "B" and a blank Application, it becomes "A".
                Application = knownServer.Applications.First();
            }
        }

        protected async Task<bool> TrySetPovsAsync(OneStreamDataConnection connection)
        {
            // Metadata is reloaded when it is missing or was loaded for another scenario type or
            // cube, so the dialog offers matching members.
            if (connection.Metadata == null
                || connection.ScenarioType != ScenarioType
                || connection.Cube != Cube.Name)
            {
                connection.ScenarioType = ScenarioType;
                connection.Cube = Cube.Name;
                await TryUpdateMetadataAsync(connection);
            }
            var povDefaultsViewModel = new SetPovDefaultsViewModel(MessageService, connection);
            if (!_interactionDialogService.TryRaiseConfirmation("OneStreamSetPovDefaultsDialog", povDefaultsViewModel, Resources.SetPovDefaultsDialogTitle))
            {
                return false;
            }
            foreach (PovViewModel pov in povDefaultsViewModel.Povs)
            {
                // Writes each chosen member path onto the connection. LoadPovDefaults then reads
                // the labels back from the connection into PovDefaults.
                pov.Dimension.Set(connection, pov.SelectedMember.Path);
            }
            LoadPovDefaults(connection);

            return true;
        }

        protected void LoadPovDefaults(OneStreamDataConnection connection)
        {
            // Copies the connection's label for each POV dimension into the single
            // PovDefaultsViewModel.
            foreach(PovOneStreamDimension dimension in OneStreamDimension.PovDimensions)
            {
                PovDefaults.Single().Set(dimension, dimension.GetLabel(connection));
            }
        }

        /// <summary>
        /// Called only after IsDisconnected actually changes value.
        /// </summary>
        protected virtual void OnIsDisconnectedChanged()
        {
        }

        abstract protected Task DoSetPovDefaultsAsync();

        private void SaveSettings()
        {
            // Uses the current known servers plus an entry for the current binding URL with the
            // single current application; Binding must be non-null here. How repeated servers are
            // combined is left to KnownServerCollection.
            Properties.Settings.Default.KnownServers = new KnownServerCollection(KnownServers)
            {
                    new KnownServer(Binding.OneStreamServerUrl, Application.Yield())
            }.Serialize();
            Properties.Settings.Default.Save();
            // Reloads from the saved setting so that KnownServers matches what was persisted.
            LoadKnownServers();
        }

        private void Disconnect(OneStreamDataConnection connection)
        {
            connection.Close();
            // Marks the view model disconnected, which disables Set POV Defaults and turns the
            // next connect call back into a connect.
            IsDisconnected = true;
        }

        public abstract string SaveButtonText { get; }
    }
}

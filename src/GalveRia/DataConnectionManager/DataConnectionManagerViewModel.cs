namespace GalveRia.DataConnectionManager
{
    using System;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Runtime.Remoting.Messaging;
    using System.Threading;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Threading;

    using Data;
    using Data.Enums;

    using EnsureThat;

    using Kent.Boogaart.HelperTrinity.Extensions;

    using Unity;

    using Common.ViewModelInfrastructure;

    using Services.Application.Contracts;
    using Services.Contracts.Data;

    /// <summary>
    ///   Class DataConnectionManager
    /// </summary>
    public class DataConnectionManagerViewModel : ViewModel
    {

        #region Fields

        /// <summary>
        ///   The _application menu view model
        /// </summary>
        private readonly ApplicationMenuViewModel _applicationMenuViewModel;

        /// <summary>
        ///   The _container
        /// </summary>
        private readonly IUnityContainer _container;

        /// <summary>
        ///   The _data service
        /// </summary>
        private readonly IDataService _dataService;

        /// <summary>
        ///   The _connection view models
        /// </summary>
        private ObservableCollection<IEditConnections> _connectionViewModels;

        /// <summary>
        /// Delegate signature used only so BeginInvoke can run the countdown on a thread pool
        /// thread.
        /// </summary>
        private delegate void ConnectWebService(ConnectToServerEventArgs e);

        /// <summary>
        /// Written by the ConnectToServer handler and read by the background countdown loop to stop
        /// it early.
        /// </summary>
        private bool _breakBusyLoop;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        ///   Initializes a new instance of the <see cref="DataConnectionManagerViewModel" /> class.
        /// </summary>
        /// <param name="applicationMenuViewModel"> The application menu view model. </param>
        /// <param name="container"> The container. </param>
        /// <param name="dataService"> The data service. </param>
        /// <param name="busyService"> The busy state service </param>
        public DataConnectionManagerViewModel(ApplicationMenuViewModel applicationMenuViewModel, IUnityContainer container, IDataService dataService, IBusyService busyService)
        {
            _applicationMenuViewModel = applicationMenuViewModel;
            _container = container;
            _dataService = dataService;

            // Add commands
            BusyState = busyService.GetBusyState("DataConnectionManagerBusyState");
            // Close is only enabled while no connection editor is in editing mode.
            this.CloseCommand = new DelegateCommand(this.ExecuteCloseCommand, this.CanExecuteCloseCommand);
        }
        #endregion

        #region Events

        /// <summary>
        ///   Occurs when [request close].
        /// </summary>
        public event EventHandler<EventArgs> RequestClose;

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the state of the busy.
        /// </summary>
        /// <value>The state of the busy.</value>
        public BusyState BusyState { get; }

        /// <summary>
        /// One millisecond makes the busy indicator appear almost at once instead of after the
        /// control's default delay.
        /// </summary>
        public TimeSpan DisplayBusyIndicatorAfter => TimeSpan.FromMilliseconds(1);

        /// <summary>
        ///   Gets the connections.
        /// </summary>
        /// <value>The connections.</value>
        public ObservableCollection<IEditConnections> ConnectionViewModels
        {
            get
            {
                // Created lazily so bindings never see null before Initialise runs.
                return this._connectionViewModels ?? (this._connectionViewModels = new ObservableCollection<IEditConnections>());
            }
        }

        /// <summary>
        /// Gets or sets the close command.
        /// </summary>
        /// <value>The close command.</value>
        public ICommand CloseCommand { get; set; }

        #endregion

        #region Public Methods

        /// <summary>
        ///   Initialises this instance.
        /// </summary>
        public void Initialise()
        {
            // Create a Connection View Model for each supported Data Connection
            this.ConnectionViewModels.Clear();
            // Tabs follow the providers' DisplayOrder ascending.
            var orderedConnectionProviderInfos = _dataService.GetAvailableConnectionProviderInfos(_applicationMenuViewModel.CurrentDocument).OrderBy(info => info.DisplayOrder);
            foreach (var providerInfo in orderedConnectionProviderInfos)
            {
                // Get the Type of the editor and instantiate it
                var editorType = Type.GetType(providerInfo.EditorTypeName);

                // The editor type comes from the provider info by name; Unity supplies its
                // dependencies.
                var editorTypeInstance = (IEditConnections)_container.Resolve(editorType);
                editorTypeInstance.Provider = _dataService.GetConnectionProvider(providerInfo.TypeName);
                editorTypeInstance.Document = _applicationMenuViewModel.CurrentDocument;
                // Provider and Document are set before LoadConnections, which may depend on both.
                editorTypeInstance.LoadConnections();
                // Weak subscriptions let editors be collected after Initialise clears the
                // collection, without keeping this view model alive.
                WeakEventManager<IEditConnections, ConnectToServerEventArgs>.AddHandler(editorTypeInstance, "ConnectToServer", this.connEditor_ConnectToServer);
                WeakEventManager<IEditConnections, RequestCloseEventArgs>.AddHandler(editorTypeInstance, "SavedConnection", this.connEditor_SavedConnection);
                this.ConnectionViewModels.Add(editorTypeInstance);
            }
        }

        /// <summary>
        ///   Handles the Saved event of the connEditor control.
        /// </summary>
        /// <param name="sender"> The source of the event. </param>
        /// <param name="e"> The <see cref="RequestCloseEventArgs" /> instance containing the event data. </param>
        private void connEditor_SavedConnection(object sender, RequestCloseEventArgs e)
        {
           
            // Every saved connection rebuilds anchors with links broken, whatever e.Value is.
            this._applicationMenuViewModel.ProcessAnchorSettingsChanges(RefreshLinksAutoBreakLinkOption.BreakLinksAndRecreateAnchors, null);
            
            // Shows the mapping panel again only on a successful save while it is hidden.
            if (e.Value == true && this._applicationMenuViewModel.MappingPanelHidden)
            {
                _applicationMenuViewModel.MappingPanelHidden = false;
            }
        }

        /// <summary>
        ///   Handles the ConnectToServer event of the connEditor control.
        /// </summary>
        /// <param name="sender"> The source of the event. </param>
        /// <param name="e"> The <see cref="ConnectToServerEventArgs" /> instance containing the event data. </param>
        private void connEditor_ConnectToServer(object sender, ConnectToServerEventArgs e)
        {
            // OnlyFocusToDialog just refreshes command states, such as Close, without starting or
            // stopping a countdown.
            if (!e.OnlyFocusToDialog)
            {
                if (!e.StopConnecting)
                {
                    // The busy flags change on the UI thread; the countdown itself runs on the
                    // thread pool so the UI stays responsive.
                    this.Dispatcher.Invoke(
                       () =>
                       {
                           this.BusyState.IsBusy = true;
                           // BusyMessage is a format string whose {0} receives the seconds left,
                           // for example "Connecting, {0}s" with TimeLimit 30.
                           this.BusyState.Message = String.Format(e.BusyMessage, e.TimeLimit);

                           // Here no async and await, I use BeginInvoke/EndInvoke to execute long operations in the background
                           var ConnectToWebService = new ConnectWebService(this.BeginConnectingToWebService);
                           ConnectToWebService.BeginInvoke(e, this.EndConnectingToWebService, null);
                       }, DispatcherPriority.Background);
                }
                else
                {
                    // Stops the running countdown at its next check, at most about a second later.
                    this._breakBusyLoop = true;
                }
            }
            else
            {
                CommandManager.InvalidateRequerySuggested();
            }
        }

        /// <summary>
        /// Does the long running action of connecting to an external web service, and updates
        /// the UI regarding progress as necessary.
        /// </summary>
        /// <param name="e">The <see cref="ConnectToServerEventArgs" /> instance containing the event data.</param>
        private void BeginConnectingToWebService(ConnectToServerEventArgs e)
        { 
            // Reset here so a stop request from an earlier connection does not end this one at
            // once.
            this._breakBusyLoop = false;
            // Counts from TimeLimit down to 0 once per second, so a limit of 30 runs about 31
            // seconds unless broken.
            for (int i = e.TimeLimit; i >= 0 && !this._breakBusyLoop; i--)
            {
                    Thread.Sleep(1000);
                    // Updates the message from the background thread, not through the Dispatcher.
                    this.BusyState.Message = String.Format(e.BusyMessage, i);
            }
        }

        /// <summary>
        /// Ends the long running action to connect to an external webservice, and updates the UI
        /// as necessary.
        /// </summary>
        /// <param name="result">The result.</param>
        private void EndConnectingToWebService(IAsyncResult result)
        {
            // Recovers the delegate from the async result because EndInvoke has to be called on
            // the same delegate.
            ConnectWebService ConnectToWebService = (ConnectWebService)((AsyncResult)result).AsyncDelegate;
            // Rethrows here any exception raised by the countdown.
            ConnectToWebService.EndInvoke(result);
            // Send priority clears the busy state ahead of other queued UI work, then re-enables
            // the Close command.
            this.Dispatcher.Invoke(
                 () =>
                 {
                     this.BusyState.IsBusy = false;
                     CommandManager.InvalidateRequerySuggested();
                 }, DispatcherPriority.Send);
        }

        #endregion

        #region Methods

        /// <summary>
        ///   Called when determining if the 'close' command can be executed.
        /// </summary>
        /// <param name="sender"> The sender. </param>
        /// <returns> <c>true</c> if no connection is being edited; otherwise, <c>false</c> . </returns>
        private bool CanExecuteCloseCommand(object sender)
        {
            return !this.ConnectionViewModels.Any(v => v.IsInEditingMode);
        }

        /// <summary>
        ///   Called when the 'close' command is executing.
        /// </summary>
        /// <param name="sender"> The sender. </param>
        private void ExecuteCloseCommand(object sender)
        {
            // Raise from the HelperTrinity extensions, which also copes with no subscribers.
            this.RequestClose.Raise(this, new EventArgs());
        }

        #endregion

    }
}

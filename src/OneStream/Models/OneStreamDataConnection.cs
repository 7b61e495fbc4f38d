/*
 * Manages a connection to a OneStream server. The binding name and type, application, scenario
 * type and cube are kept as strings in the inherited Configuration, while the token, state,
 * metadata and last error live on the object. Open logs on through the API service, or, when login
 * is forced and no token exists, pings the binding and raises the login dialog instead. A
 * successful Open loads metadata when a cube is set. That metadata drives per-dimension validation
 * of data objects, single and batch cell reads through the cell reader, and the taxonomy tree
 * built for the connection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Authentication;
using System.Threading.Tasks;
using Common.Enums;
using Common.Extensions;
using Common.Helpers;
using Common.Interaction;
using Common.ViewModelInfrastructure;

using Data;
using Data.Interfaces;
using DataAdaptors.Common.Contracts;
using DataAdaptors.Common.GenericDataConnection;
using DataAdaptors.Common.Models;
using EnsureThat;
using OneStream.Bindings;
using OneStream.LogIn;
using OneStream.Services;

using Prism.Interactivity.InteractionRequest;
using Prism.Logging;

using Services.Application.Contracts;
using IContext = Common.IContext;
using Services.Application.Contracts.MessageService;

using Services.Contracts.CurrentDocument;
using Services.Contracts.Data;
using Services.Contracts.Versioning;

using TaxonomyData;

namespace OneStream.Models
{
    /// <summary>
    /// The read methods report failure by returning empty strings rather than throwing; exceptions
    /// are logged, and missing-adapter failures are also exposed through LastError.
    /// </summary>
    public sealed class OneStreamDataConnection : CredentialsBasedDataConnection, IConvertToTaxonomyNodeSlim
    {
        /// <summary>
        /// Becomes Opened only after a successful Logon in Open, and Closed on failure, on Close
        /// and in DeepCopy; both read methods return empty results unless it is Opened.
        /// </summary>
        public ConnectionState State { get; set; }
        /// <summary>
        ///     The space of which endpoint unique identifier shall be considered unique
        /// </summary>
        public string EndpointKey { get { return $"{Binding.Name}#{Binding.Type}#{Binding.OneStreamServerUrl}"; } }

        public OneStreamBinding Binding
        {
            // Resolved once and then cached: the first binding from the service whose name and
            // type match the configured ones, otherwise a placeholder from CreateInvalid. Later
            // changes to the configured name or type do not reset the cache.
            get { return _cachedBinding ?? (_cachedBinding = _bindingService.GetBindings().FirstOrDefault(b => b.Name == BindingName && b.Type == BindingType) ?? OneStreamBinding.CreateInvalid(BindingName, BindingType)); }
            set
            {
                // Stored first so the two reads below return this value instead of triggering a
                // lookup; the name and type are then mirrored into Configuration so a later lookup
                // finds the same binding.
                _cachedBinding = value;

                BindingName = Binding.Name;
                BindingType = Binding.Type;
            }
        }

        public string Application
        {
            // Unlike ScenarioType and Cube, this is read with the indexer rather than TryGetValue,
            // so a missing key is not turned into null here.
            get { return Configuration["Application"]; }
            set { Configuration["Application"] = value; }
        }

        public string ScenarioType
        {
            get { return Configuration.TryGetValue("ScenarioType", out var scenarioType) ? scenarioType : null; }
            set { Configuration["ScenarioType"] = value; }
        }

        public string Cube
        {
            get { return Configuration.TryGetValue("Cube", out var cube) ? cube : null; }
            set { Configuration["Cube"] = value; }
        }

        /// <summary>
        /// Set by GenerateTokenAsync or copied by InjectFrom; a null token is what lets a forced
        /// Open raise the login dialog.
        /// </summary>
        public Token Token { get; private set; }

        public Metadata Metadata { get; set; }

        /// <summary>
        /// Cleared at the start of each read, each metadata load and each successful Open, so it
        /// describes only the latest operation.
        /// </summary>
        public string LastError { get; private set; }

        public bool HasError => !string.IsNullOrWhiteSpace(LastError);

        private string BindingName
        {
            // "(Missing!)" stands in when no name is configured; that text then reaches the lookup
            // and the missing-binding error message.
            get { return Configuration.TryGetValue("BindingName") ?? "(Missing!)"; }
            set { Configuration["BindingName"] = value; }
        }

        private OneStreamBindingType BindingType
        {
            get
            {
                var bindingType = Configuration.TryGetValue("BindingType");
                // An absent key defaults to Application; any other value is parsed by EnumHelper.
                return bindingType == null ? OneStreamBindingType.Application : EnumHelper.ToEnum<OneStreamBindingType>(bindingType);
            }
            set { Configuration["BindingType"] = value.ToString(); }
        }

        public override bool AllowsAutomationPanelUpdate { get; } = true;

        public OneStreamDataConnection(
            ILoggerFacade logger,
            ICurrentDocumentService currentDocumentService,
            ITimeStampGenerator timeStampGenerator,
            IGenericDataConnectionFactory genericDataConnectionFactory,
            IDataConnectionFactory<OneStreamDataConnection> dataConnectionFactory,
            IInteractionDialogService interactionDialogService,
            IContext context,
            IDataService dataService,
            Func<OneStreamDataConnection, LogInViewModel> logInViewModelFactory,
            IPropertyChangeTracker<GenericDataConnection> propertyChangeTracker,
            IBindingService bindingService,
            IAzureAdService azureAdService,
            IOneStreamApiService oneStreamApiService,
            ICellReader cellReader,
            IMessageService messageService)
            : base(Guid.NewGuid(), currentDocumentService, timeStampGenerator, genericDataConnectionFactory, propertyChangeTracker)
        {
            Ensure.That(logger, nameof(logger)).IsNotNull();
            Ensure.That(dataConnectionFactory, nameof(dataConnectionFactory)).IsNotNull();
            Ensure.That(interactionDialogService, nameof(interactionDialogService)).IsNotNull();
            Ensure.That(context, nameof(context)).IsNotNull();
            Ensure.That(logInViewModelFactory, nameof(logInViewModelFactory)).IsNotNull();
            Ensure.That(bindingService, nameof(bindingService)).IsNotNull();
            Ensure.That(azureAdService, nameof(azureAdService)).IsNotNull();
            Ensure.That(oneStreamApiService, nameof(oneStreamApiService)).IsNotNull();
            Ensure.That(cellReader, nameof(cellReader)).IsNotNull();
            Ensure.That(messageService, nameof(messageService)).IsNotNull();

            _logger = logger;
            _dataConnectionFactory = dataConnectionFactory;
            _interactionDialogService = interactionDialogService;
            _context = context;
            _dataService = dataService;
            _logInViewModelFactory = logInViewModelFactory;
            _bindingService = bindingService;
            _azureAdService = azureAdService;
            _oneStreamApiService = oneStreamApiService;
            _cellReader = cellReader;
            _messageService = messageService;
            // Each instance gets a new Guid through the base constructor; ConnectionType comes
            // from the provider so the connection is recognised as a OneStream one.
            ConnectionType = OneStreamConnectionProvider.ConnectionType;
        }

        public override void InjectFrom(IGenericDataConnection connection)
        {
            base.InjectFrom(connection);

            // Everything below is copied only when the source is also a OneStream connection;
            // other sources contribute only the base fields.
            if (!(connection is OneStreamDataConnection oneStreamDataConnection))
                return;

            SetLoginInfo(oneStreamDataConnection.LoginInfo);
            // Assigning Binding also rewrites BindingName and BindingType in Configuration.
            Binding = oneStreamDataConnection.Binding;
            Token = oneStreamDataConnection.Token;
            Application = oneStreamDataConnection.Application;
            ScenarioType = oneStreamDataConnection.ScenarioType;
            Cube = oneStreamDataConnection.Cube;
            Status = oneStreamDataConnection.Status;
            State = oneStreamDataConnection.State;
            Metadata = oneStreamDataConnection.Metadata;
        }

        public void ShowLogInDialog()
        {
            _context.Invoke(() =>
            {
                var loggInRequest = _interactionDialogService.GetInteractionRequest<InteractionRequest<Confirmation<LogInViewModel>>>("OneStreamLogInDialog");
                var conf = new Confirmation<LogInViewModel>
                {
                    Content = _logInViewModelFactory(this),
                    Title = Properties.Resources.LogInDialogTitle
                };

                loggInRequest.Raise(conf,
                    delegate(Confirmation<LogInViewModel> confirmation)
                    {
                        // A confirmed dialog marks the credentials valid; anything else marks the
                        // login as cancelled, which makes the next Open return Unvalidated without
                        // contacting the server.
                        LoginInfo.AreCredentialsValid = confirmation.Confirmed;
                        LoginInfo.IsCancelledLoggingProcess = !LoginInfo.AreCredentialsValid; 
                    });
            });
        }

        public void Open(bool shouldForceLogin)
        {
            // A cancelled login short-circuits every Open, including the one in DeepCopy, until
            // the flag is reset elsewhere.
            if (LoginInfo.IsCancelledLoggingProcess)
            {
                Status = DataAdaptorStatus.Unvalidated;
                return;
            }

            // Pings server and launches LogIn if valid binding and token is missing
            if ((State != ConnectionState.Opened && Token == null) & shouldForceLogin)
            {
                // The dialog is shown when the ping succeeds or fails only on authentication.
                // Either way the method returns without logging on, leaving State and Status
                // unchanged.
                if (TryPingBinding())
                    ShowLogInDialog();

                return;
            }

            try
            {
                // Logon receives the whole connection; any exception it throws lands in the catch
                // below, which closes the connection.
                _oneStreamApiService.Logon(this);
                State = ConnectionState.Opened;
                Status = DataAdaptorStatus.Pass;
                ClearLastError();

                // Metadata is loaded at most once while it is non-null. If loading fails,
                // TryLoadMetadata calls Close, so State ends Closed while Status stays Pass and
                // LastError holds the message.
                if (!string.IsNullOrWhiteSpace(Cube) && Metadata == null)
                    TryLoadMetadata();
            }
            catch (Exception e)
            {
                _logger.Error(e.ToString());
                LastError = e.Message;
                State = ConnectionState.Closed;
                Status = DataAdaptorStatus.Unvalidated;
            }
        }

        public void Close()
        {
            // Status and Token are left as they are, so a later Open with a token logs on without
            // the dialog.
            State = ConnectionState.Closed;
            Metadata = null;
        }

        public OneStreamDataConnection ShallowCopy()
        {
            // The copy is a fresh factory instance filled through InjectFrom, so it shares the
            // same State, Token and Metadata values as this one.
            var dataConnection = _dataConnectionFactory.Create();
            dataConnection.InjectFrom(this);
            return dataConnection;
        }

        public OneStreamDataConnection DeepCopy()
        {
            var deepCopy = ShallowCopy();
            // Forcing Closed and then calling Open(false) makes the copy perform its own Logon
            // without ever raising the dialog. Because Metadata was copied, it reloads only if the
            // source had none.
            deepCopy.State = ConnectionState.Closed;
            deepCopy.Open(false);
            return deepCopy;
        }

        /// <summary>
        /// Requires Metadata to be loaded, since Metadata.Cache is read directly. Produces one root
        /// node for the connection with one child per cached dimension, each holding that
        /// dimension's converted members.
        /// </summary>
        public TaxonomyNodeSlim ToTaxonomyNodeSlim(KeyValuePair<string, string> prefixInfo, string extraInfo = null)
        {
            var oneStreamNode = new TaxonomyNodeSlim
            {
                DisplayLabel = Name,
                Id = $"oneStream_{Name}",
                IsAbstract = false,
                IsUsable = false,
                Type = "oneStream:Adaptor>TypeIsConnection"
            };

            foreach (var (dimension, tree) in Metadata.Cache)
            {
                var oneStreamDimension = new OneStreamDimensionNodeSlim(dimension)
                {
                    DisplayLabel = dimension.Name,
                    Id = $"oneStream_{dimension.Name}#{UniqueId}",
                    IsAbstract = false,
                    IsUsable = false,
                    Type = $"oneStream:{dimension.Name}#{UniqueId}"
                };
                foreach (var member in tree)
                {
                    oneStreamDimension.Children.Add(member.ToTaxonomyNodeSlim(this, new KeyValuePair<string, string>("oneStream", dimension.Name), UniqueId));
                }

                oneStreamNode.Children.Add(oneStreamDimension);
            }

            return oneStreamNode;
        }

        /// <summary>
        /// Returns an empty string when the connection is not opened, when the object fails
        /// validation, or when the read throws. It can also return null when formatting fails.
        /// </summary>
        public string GetCellData(IGenericDataObject dataObject)
        {
            ClearLastError();

            try
            {
                if (State != ConnectionState.Opened)
                    return string.Empty;

                if (DataObjectIsValid(dataObject).IsValid)
                {
                    string rawValue = DataCellRetrieval(dataObject);
                    return TryGetFormattedValue(dataObject, rawValue);
                }
            }
            catch (OneStreamMissingAdapterException missingAdapterException)
            {
                _logger.Error(missingAdapterException.ToString());
                // Only a missing adapter sets LastError; other exceptions are logged and leave
                // LastError null.
                LastError = string.Format(Properties.Resources.MissingCellAdapterExceptionText, missingAdapterException.AdapterName);
                _logger.Error(LastError);
            }
            catch (Exception exception)
            {
                _logger.Error(exception.ToString());
            }

            return string.Empty;
        }

        public IReadOnlyList<string> GetBatchCellsData(IReadOnlyCollection<IGenericDataObject> dataObjects)
        {
            ClearLastError();

            // One empty slot per input keeps the output aligned with the input order, so invalid
            // or unread objects stay empty.
            var result = Enumerable.Repeat(string.Empty, dataObjects.Count).ToList();
            if (State != ConnectionState.Opened)
                return result;

            var validObjects = GetValidDataObjects(dataObjects);
            if (!validObjects.Any())
                return result;

            try
            {
                // Only valid objects are sent, in one call, and rawData is indexed in parallel
                // with validObjects. E.g. for inputs [a, b, c] with b invalid, ReadValues([a, c])
                // returns [ra, rc], which land at 0 and 2 to give [fa, "", fc].
                var rawData = ReadValues(validObjects.Select(d => d.Item).ToList());
                for (int i = 0; i < validObjects.Count; ++i)
                {
                    var formattedValue = TryGetFormattedValue(validObjects[i].Item, rawData[i]);
                    result[validObjects[i].Index] = formattedValue;
                }
            }
            catch (OneStreamMissingAdapterException missingAdapterException)
            {
                _logger.Error(missingAdapterException.ToString());
                LastError = string.Format(Properties.Resources.MissingBufferAdapterExceptionText, missingAdapterException.AdapterName);
                _logger.Error(LastError);
            }
            catch (Exception exception)
            {
                _logger.Error(exception.ToString());
            }

            return result;
        }

        public async Task GenerateTokenAsync()
        {
            // A token is requested from the binding alone only when both the user name and the
            // password are empty; if either is set, the login info is passed as well.
            if (string.IsNullOrEmpty(LoginInfo.UserName) && string.IsNullOrEmpty(LoginInfo.Password))
                Token = await _azureAdService.GetTokenAsync(Binding);
            else
                Token = await _azureAdService.GetTokenAsync(Binding, LoginInfo);
        }

        private string TryGetFormattedValue(IGenericDataObject dataObject, string value)
        {
            try
            {
                // Null becomes an empty string before formatting. A formatting failure is logged
                // and yields null, which callers return as is.
                var rawValue = string.IsNullOrEmpty(value) ? string.Empty : value;
                return _dataService.GetFormatCultureBasedValue(string.Empty, dataObject.Type, rawValue);
            }
            catch (Exception)
            {
                _logger.Error($"Exception occurred while converting string to decimal with value {value} with typeof() {value?.GetType()}");
                return null;
            }
        }

        /// <summary>
        /// Both readers pass this connection so the cell reader can use its binding, token and
        /// configuration.
        /// </summary>
        private string DataCellRetrieval(IGenericDataObject dataObject) { return _cellReader.ReadValue(this, dataObject); }

        private IReadOnlyList<string> ReadValues(IReadOnlyCollection<IGenericDataObject> dataObjects) { return _cellReader.ReadValues(this, dataObjects); }

        private IReadOnlyList<IndexedItem<IGenericDataObject>> GetValidDataObjects(IEnumerable<IGenericDataObject> dataObjects)
        {
            // IndexedItem.Create is applied before filtering; the index it records must be the
            // object's original position for the batch write-back to line up.
            return dataObjects.Select(IndexedItem.Create)
                .Where(d => DataObjectIsValid(d.Item).IsValid)
                .ToList();
        }

        public DataAdaptorValidationResult DataObjectIsValid(IGenericDataObject completeDataObject)
        {
            // Every dimension error is collected rather than stopping at the first. Only
            // dimensions present in the loaded metadata are checked, so with no Metadata the
            // result depends only on the connection id check below.
            var result = new DataAdaptorValidationResult { IsValid = true };
            foreach (var dimension in OneStreamDimension.All.Where(HasDimension))
            {
                var error = TryGetValidationError(completeDataObject, dimension);
                if (error != null)
                {
                    result.DimensionErrors.Add(error);
                    result.IsValid = false;
                }
            }

            // Even an object with no dimension errors is invalid when GetConnectionId yields null
            // or empty.
            result.IsValid &= !string.IsNullOrEmpty(GetConnectionId(completeDataObject));

            return result;
        }

        private string TryGetValidationError(IGenericDataObject completeDataObject, OneStreamDimension dimension)
        {
            // A blank path reports the member as not defined. Otherwise the label is looked up by
            // display label in that dimension's metadata tree, and an unknown label reports it as
            // not found.
            if (string.IsNullOrWhiteSpace(dimension.GetPath(completeDataObject)))
                return string.Format(DataAdaptors.Common.Properties.Resources.MemberIsNotDefined, dimension.Name);

            var label = dimension.GetLabel(completeDataObject);
            var member = Metadata?.GetTree(dimension).TryGetByDisplayLabel(label);
            if (member == null)
                return string.Format(DataAdaptors.Common.Properties.Resources.MemberIsNotFound, dimension.Name);

            return null;
        }

        public IEnumerable<OneStreamDimension> GetDimensions() => OneStreamDimension.All.Where(HasDimension);

        /// <summary>
        /// False whenever no metadata is loaded, which hides every dimension from validation and
        /// from GetDimensions.
        /// </summary>
        public bool HasDimension(OneStreamDimension dimension) { return Metadata?.HasDimension(dimension) ?? false; }

        public bool TryLoadMetadata()
        {
            ClearLastError();

            try
            {
                // The Metadata constructor receives this connection and the API service, and any
                // failure while building it is caught below.
                Metadata = new Metadata(this, _oneStreamApiService, _logger);
                return true;
            }
            catch (OneStreamMissingAdapterException missingAdapterException)
            {
                _logger.Error(missingAdapterException.ToString());
                LastError = string.Format(Properties.Resources.MissingMetadataAdapterExceptionText, missingAdapterException.AdapterName);
                // Close also sets Metadata to null and State to Closed, so later reads return
                // empty results until Open succeeds again.
                Close();
                return false;
            }
            catch (Exception e)
            {
                _logger.Error(e.ToString());
                LastError = e.Message;
                Close();
                return false;
            }
        }

        private bool TryPingBinding()
        {
            try
            {
                // A blank server url, as a binding lookup that found no match may leave, reports a
                // missing binding under the configured name instead of pinging.
                if (!string.IsNullOrWhiteSpace(Binding.OneStreamServerUrl))
                    _oneStreamApiService.PingBinding(Binding);
                else
                {
                    _messageService.ShowError(string.Format(Properties.Resources.MissingBindingErrorMessage, BindingName));
                    return false;
                }
            }
            catch (Exception e)
            {
                // An authentication failure still counts as reachable, so the login dialog is
                // offered. Other errors are logged and shown with the url and the message.
                if (e is AuthenticationException)
                    return true;

                _logger.Error(e.ToString());
                _messageService.ShowError(string.Format(Properties.Resources.LoginPingErrorMessage, Binding.OneStreamServerUrl, e.Message));
                return false;
            }

            return true;
        }

        private void ClearLastError() { LastError = null; }

        private readonly ILoggerFacade _logger;
        private readonly IDataConnectionFactory<OneStreamDataConnection> _dataConnectionFactory;
        private readonly IInteractionDialogService _interactionDialogService;
        private readonly IContext _context;
        private readonly IDataService _dataService;
        private readonly Func<OneStreamDataConnection, LogInViewModel> _logInViewModelFactory;
        private readonly IBindingService _bindingService;
        private readonly IAzureAdService _azureAdService;
        private readonly IOneStreamApiService _oneStreamApiService;
        private readonly ICellReader _cellReader;
        private readonly IMessageService _messageService;

        private OneStreamBinding _cachedBinding;
    }
}

/*
 * Fits NetSuite connections into a credentials-based provider base. The injected factory builds
 * each connection, and new ones get blank Account and Role entries before the supplied settings
 * are applied. Opening first reaches the server, then opens the application unless login was
 * cancelled for that endpoint. Closing goes through a document's connections, keeps those whose
 * type belongs to any supported version and whose status is Pass, and closes them. Equality and
 * hashing both compare ToString output, and the static Info tells the host which editor, icon and
 * mapping prefix to use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Data;
using Data.Enums;
using DataAdaptors.Common.BaseClasses;
using DataAdaptors.Common.Contracts;
using NetSuite.DataConnections;
using NetSuite.Properties;
using NetSuite.Services;
using Prism.Logging;
using Services.Application.Contracts.MessageService;
using Common.Extensions;

namespace NetSuite
{
    /// <summary>
    ///     represents connection provider for NetSuite data adaptor.
    /// </summary>
    public sealed class NetSuiteConnectionProvider : CredentialsBasedConnectionProvider<NetSuiteDataConnection>, IEquatable<NetSuiteConnectionProvider>
    {
        /// <summary>
        ///     Holds value for the NetSuite data adaptor type
        /// </summary>
        const string DataAdaptorType = "Oracle NetSuite";

        /// <summary>
        ///     Holds value for the NetSuite mapping column header prefix
        /// </summary>
        const string DataAdaptorTypeMappingPrefix = @"NetSuite";

        /// <summary>
        /// Shared by GetConnection and CreateConnection, so every connection this provider hands
        /// out comes from the same factory.
        /// </summary>
        private readonly IConnectionFactory _connectionFactory;


        #region Constructors

        /// <summary>
        ///     Creates a new instance of <see cref="NetSuiteConnectionProvider" /> class.
        /// </summary>
        /// <param name="messageService">The message service.</param>
        /// <param name="connectionFactory">factory object that provides new instances of connections</param>
        public NetSuiteConnectionProvider(IMessageService messageService, IConnectionFactory connectionFactory) : base(messageService)
        {
            _connectionFactory = connectionFactory;
        }

        #endregion

        #region Properties

        /// <summary>
        ///     The current adaptor version.
        ///     Should update this for each change introduced to the adaptor.
        ///     Version should be updated heading to Test and Release to Production.
        /// </summary>
        public static string Version => "1.0.0";

        /// <summary>
        ///     Holds all of the supported versions of this adaptor.
        /// </summary>
        public static List<string> SupportedVersions => new List<string>
        {
            String.Empty,        //this is the key for the 'pre-versioned' adaptor
            Version
        };

        /// <summary>
        ///     Holds all of the supported connection types of this adaptor.
        /// </summary>
        public static IReadOnlyCollection<string> SupportedConnectionTypes => GetSupportedConnectionTypes(SupportedVersions, DataAdaptorType);

        /// <summary>
        ///     Prefix for connection type
        /// </summary>
        public static string ConnectionType => GetConnectionType(Version, DataAdaptorType);

        /// <summary>
        /// Matches UseMappings in Info, so both report that this adaptor takes part in mappings.
        /// </summary>
        public override bool UsesMappings => true;

        /// <summary>
        /// Names the connection type of the current Version only, while SupportedConnectionTypes
        /// covers every supported version.
        /// </summary>
        public override string ConnectionTypeName => ConnectionType;

        #endregion

        #region IConnectionProvider members

        /// <summary>
        /// Returns the single static Info instance, so every provider reports the same description.
        /// </summary>
        public override ConnectionProviderInfo GetInfo()
        {
            return Info;
        }

        /// <summary>
        /// A null argument, or any object that is not a NetSuiteConnectionProvider, becomes null
        /// under the as cast and so compares unequal.
        /// </summary>
        public override bool Equals(object obj)
        {
            return Equals(obj as NetSuiteConnectionProvider);
        }

        /// <summary>
        /// Hashes the same string that Equals compares, so providers that are equal also share a
        /// hash code.
        /// </summary>
        public override int GetHashCode()
        {
            return ToString().GetHashCode();
        }

        #endregion

        public bool Equals(NetSuiteConnectionProvider other)
        {
            if (other == null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // Two distinct provider instances count as equal when their string forms match.
            return ToString().Equals(other.ToString());
        }

        public override IGenericDataConnection GetConnection(IEnumerable<KeyValuePair<string, string>> configurationSettings)
        {
            var connection = _connectionFactory.Create();
            // Sets the type and default keys before returning, so callers receive a connection
            // that is already configured.
            AddConfigurations(configurationSettings, connection);
            return connection;
        }

        public override void CloseConnections(IRatDocument ratDocument)
        {
            // Passes every supported connection type, not just the current one, so connections
            // saved under older versions are closed too.
            CloseConnections(ratDocument, SupportedConnectionTypes);
        }

        protected override NetSuiteDataConnection CreateConnection(IGenericDataConnection connection)
        {
            // Reuses the instance when it is already a NetSuite connection, and only asks the
            // factory to convert other connection kinds.
            return connection as NetSuiteDataConnection ?? _connectionFactory.CreateFrom(connection);
        }

        protected override void Connect(NetSuiteDataConnection connection)
        {
            connection.OpenConnectionToServer();

            // A connection that is still closed after the attempt counts as a failure only if the
            // user did not cancel the login. A cancelled login skips this error and goes on to the
            // endpoint check in OpenApplication.
            if (!connection.LoginInfo.IsCancelledLoggingProcess && connection.ConnectionState == NetSuite.Helpers.Enums.NetSuiteConnectionState.ConnectionClosed)
            {
                MessageService.ShowError(string.Format(Resources.NetSuiteConnectionProviderServerConnectionEstablishingError, connection.Name),
                    Resources.NetSuiteConnectionProviderInitialiseErrorCaption);
                // Returning here stops OpenApplication from running against a server that could
                // not be reached.
                return;
            }

            OpenApplication(connection);
        }

        protected override void NotifyAboutErrors(IGenericDataConnection connection)
        {
            // Shows a warning, unlike the error Connect shows, and names the connection in the
            // message.
            MessageService.ShowWarning(string.Format(Resources.NetSuiteConnectionProviderInitialiseErrorText, connection.Name),
                Resources.NetSuiteConnectionProviderInitialiseErrorCaption);
        }

        private void AddConfigurations(IEnumerable<KeyValuePair<string, string>> configurationSettings, IGenericDataConnection connection)
        {
            connection.ConnectionType = ConnectionTypeName;
            // Account and Role are added as blank entries before the caller's settings are
            // applied, so both keys are present on the connection.
            connection.Configuration.Add("Account", string.Empty);
            connection.Configuration.Add("Role", string.Empty);
            connection.UpdateConfiguration(configurationSettings);
        }

        private void CloseConnections(IRatDocument ratDocument, IReadOnlyCollection<string> supportedConnectionTypes)
        {
            // Filters by connection type, then by the NetSuite connection class, then keeps only
            // connections whose status is Pass. The result goes through ToReadOnly before the loop
            // closes each connection.
            foreach (var connection in ratDocument.Connections.Items.Where(conn => supportedConnectionTypes.Contains(conn.ConnectionType)).OfType<NetSuiteDataConnection>().Where(connection => connection.Status == Common.Enums.DataAdaptorStatus.Pass).ToReadOnly())
            {
                connection.CloseConnection();
            }
        }

        private void OpenApplication(NetSuiteDataConnection connection)
        {
            // The application opens unless the credentials recorded for this connection's endpoint
            // show a cancelled login.
            if (!WasConnectionToEndpointCanceled(connection))
            {
                connection.OpenApplication(true);
            }
        }

        private bool WasConnectionToEndpointCanceled(NetSuiteDataConnection connection)
        {
            Common.UserLoginInfo credentials;
            // An endpoint with no stored credentials counts as not cancelled, so the application
            // still opens.
            return CredentialsByEndpointName.TryGetValue(GetEndpointName(connection), out credentials) && credentials.IsCancelledLoggingProcess;
        }

        #region Class members

        /// <summary>
        ///     Holds adaptor information.
        /// </summary>
        public static ConnectionProviderInfo Info { get; } = new ConnectionProviderInfo
        {
            Icon = @"pack://application:,,,/GalveRia.NetSuite;component/Images/NetSuite.png",
            TypeName = typeof(NetSuiteConnectionProvider).AssemblyQualifiedName,
            ConnectionType = ConnectionType,
            UseMappings = true,
            MappingColumnHeaderPrefix = GetMappingPrefix(Version, DataAdaptorTypeMappingPrefix),
            EditorTypeName = typeof(NetSuiteConnectionEditorViewModel).AssemblyQualifiedName,
            UserInterfaceDictionaryUri = "/GalveRia.Professional;component/src/NetSuite/ConnectionResources.xaml",
            DisplayOrder = ConnectionProviderOrder.NetSuite,
            AdaptorType = DataAdaptorType,
            SupportedVersions = SupportedVersions
        };

        #endregion
    };
};

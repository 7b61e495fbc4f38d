/*
 * Links documents to OneStream connections. It builds configured connections through the injected
 * factory, describes the adaptor to the host through GetInfo, opens connections with a forced
 * login, and closes a document's passing OneStream connections. The connection type and the
 * supported type list are both derived from the adaptor type name and one version entry, which is
 * the empty Version.
 */
using System.Collections.Generic;
using System.Linq;

using EnsureThat;

using DataAdaptors.Common.BaseClasses;
using DataAdaptors.Common.Contracts;

using Data;
using Data.Enums;

using Services.Application.Contracts.MessageService;

using Common;
using Common.Enums;

using OneStream.DataConnectionEditor;
using OneStream.Models;
using OneStream.Properties;
using OneStream.Services;

namespace OneStream
{
    public sealed class OneStreamConnectionProvider : CredentialsBasedConnectionProvider<OneStreamDataConnection>
    {
        /// <summary>
        /// Combined with Version to form ConnectionType and the supported type list; it is also
        /// reported as AdaptorType in GetInfo.
        /// </summary>
        private const string DataAdaptorType = "OneStream";
        private readonly IDataConnectionFactory<OneStreamDataConnection> _dataConnectionFactory;

        public OneStreamConnectionProvider(
            IMessageService messageService,
            IDataConnectionFactory<OneStreamDataConnection> dataConnectionFactory)
            : base(messageService)
        {
            EnsureArg.IsNotNull(dataConnectionFactory, nameof(dataConnectionFactory));

            _dataConnectionFactory = dataConnectionFactory;
        }

        public static IReadOnlyCollection<string> SupportedConnectionTypes => GetSupportedConnectionTypes(SupportedVersions, DataAdaptorType);

        public override string ConnectionTypeName => ConnectionType;

        public override bool UsesMappings => true;

        public static string Version => string.Empty;

        /// <summary>
        /// Computed once, when the type is initialized, from Version and the adaptor type.
        /// </summary>
        public static string ConnectionType { get; } = GetConnectionType(Version, DataAdaptorType);

        /// <summary>
        /// A one-element array holding the empty Version; SupportedConnectionTypes is derived from
        /// it.
        /// </summary>
        public static IReadOnlyCollection<string> SupportedVersions { get; } = new [] { Version };

        /// <summary>
        /// The endpoint name comes from the connection's EndpointKey, paired with the Application
        /// configuration key below.
        /// </summary>
        protected override string GetEndpointName(IGenericDataConnection connection) => ((OneStreamDataConnection)connection).EndpointKey;

        protected override string EndpointNameConfigurationKey => "Application";

        public override IGenericDataConnection GetConnection(IEnumerable<KeyValuePair<string, string>> configurationSettings)
        {
            // Each call creates a new connection and then applies the given key-value settings to
            // it.
            OneStreamDataConnection connection = _dataConnectionFactory.Create();
            connection.UpdateConfiguration(configurationSettings);
            return connection;
        }

        public override ConnectionProviderInfo GetInfo() =>
            new ConnectionProviderInfo
            {
                Icon = "pack://application:,,,/GalveRia.OneStream;component/Images/OneStream16.png",
                TypeName = GetType().AssemblyQualifiedName,
                ConnectionType = ConnectionType,
                UseMappings = UsesMappings,
                MappingColumnHeaderPrefix = GetMappingPrefix(Version, Resources.DataAdaptorDisplayName),
                EditorTypeName = typeof(DataConnectionEditorViewModel).AssemblyQualifiedName,
                UserInterfaceDictionaryUri = "/GalveRia.Professional;component/src/OneStream/ConnectionResources.xaml",
                DisplayOrder = ConnectionProviderOrder.OneStream,
                SupportedVersions = SupportedVersions,
                AdaptorType = DataAdaptorType
            };

        public override void CloseConnections(IRatDocument document)
        {
            // ToList fixes the matching set before any connection is closed. Only connections
            // whose status is Pass are closed; the others are left as they are.
            IEnumerable<OneStreamDataConnection> connections =
                from connection in document.Connections.Items.Where(conn => SupportedConnectionTypes.Contains(conn.ConnectionType)).ToList()
                    .OfType<OneStreamDataConnection>()
                where connection.Status == DataAdaptorStatus.Pass
                select connection;

            foreach (OneStreamDataConnection connection in connections)
            {
                connection.Close();
            }
        }

        /// <summary>
        /// An object that is already a OneStream connection is reused as it is; any other generic
        /// connection is converted through the factory.
        /// </summary>
        protected override OneStreamDataConnection CreateConnection(IGenericDataConnection connection) => connection as OneStreamDataConnection ?? _dataConnectionFactory.FromGenericConnection(connection);

        /// <summary>
        /// Forces a login here, unlike the log-in dialog, which opens with shouldForceLogin set to
        /// false.
        /// </summary>
        protected override void Connect(OneStreamDataConnection connection) => connection.Open(shouldForceLogin: true);
    }
}

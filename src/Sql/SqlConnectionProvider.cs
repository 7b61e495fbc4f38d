/*
 * Supplies SQL connections to the credential-based provider framework. It builds new connections
 * through an injected factory, turns generic connections into SqlDataConnection instances, and
 * opens them when asked to connect. It also closes a document's SQL connections whose status is
 * Pass. The connection type string is built from one Version value and the "Sql" adaptor type.
 * GetInfo describes the provider to the UI, including its editor view model and icon.
 */
using DataAdaptors.Common.BaseClasses;
using DataAdaptors.Common.Contracts;
using Data;
using Data.Enums;
using EnsureThat;
using Services.Application.Contracts.MessageService;
using Sql.Models;
using Sql.Properties;
using Sql.Services;
using Sql.ViewModels;
using System.Collections.Generic;
using System.Linq;


namespace Sql
{
    public sealed class SqlConnectionProvider : CredentialsBasedConnectionProvider<SqlDataConnection>
    {
        private const string DataAdaptorType = "Sql";

        private readonly ISqlDataConnectionFactory _sqlDataConnectionFactory;

        public SqlConnectionProvider(
            IMessageService messageService, ISqlDataConnectionFactory sqlDataConnectionFactory)
            : base(messageService)
        {
            Ensure.That(sqlDataConnectionFactory, "sqlDataConnectionFactory").IsNotNull();

            _sqlDataConnectionFactory = sqlDataConnectionFactory;
        }

        /// <summary>
        /// Recomputed on each access from SupportedVersions, which holds just the single Version
        /// entry.
        /// </summary>
        public static IReadOnlyCollection<string> SupportedConnectionTypes { get { return GetSupportedConnectionTypes(SupportedVersions, DataAdaptorType); } }

        /// <summary>
        /// Computed once during static initialization; Version is a getter, so its value is
        /// available here even though it is declared further down.
        /// </summary>
        public static string ConnectionType { get; } = GetConnectionType(Version, DataAdaptorType);

        public override string ConnectionTypeName { get { return ConnectionType; } }

        public override bool UsesMappings { get { return false; } }

        public static string Version { get { return string.Empty; } }

        public static IReadOnlyCollection<string> SupportedVersions { get; } = new[] { Version };

        protected override string EndpointNameConfigurationKey { get { return "Server"; } }

        /// <summary>
        /// Each call makes a new instance from the factory rather than reusing an existing
        /// connection.
        /// </summary>
        public override IGenericDataConnection GetConnection(IEnumerable<KeyValuePair<string, string>> configurationSettings)
        {
            var connection = _sqlDataConnectionFactory.Create();

            // Cleared before the supplied settings are applied, so the settings are applied last
            // and can still set the database.
            connection.Database = string.Empty;
            connection.UpdateConfiguration(configurationSettings);

            return connection;
        }

        public override ConnectionProviderInfo GetInfo()
        {
            return new ConnectionProviderInfo
            {
                Icon = "pack://application:,,,/GalveRia.Sql;component/Images/Sql16.png",
                TypeName = GetType().AssemblyQualifiedName,
                ConnectionType = ConnectionType,
                UseMappings = UsesMappings,
                MappingColumnHeaderPrefix = GetMappingPrefix(Version, Resources.SqlDataAdaptorDisplayLabel),
                EditorTypeName = typeof(SqlDataConnectionEditorViewModel).AssemblyQualifiedName,
                UserInterfaceDictionaryUri = "/GalveRia.Professional;component/src/Sql/ConnectionResources.xaml",
                DisplayOrder = ConnectionProviderOrder.Sql,
                SupportedVersions = SupportedVersions,
                AdaptorType = DataAdaptorType
            };
        }

        public override void CloseConnections(IRatDocument document)
        {
            // ToList takes a snapshot of the items whose type is supported; the later type and
            // status filters then run lazily as the loop closes each connection.
            var sqlConnections = document
                .Connections.Items
                .Where(conn => SupportedConnectionTypes.Contains(conn.ConnectionType))
                .ToList()
                .OfType<SqlDataConnection>()
                .Where(c => c.Status == Common.Enums.DataAdaptorStatus.Pass);

            foreach (var sqlDataConnection in sqlConnections)
            {
                sqlDataConnection.Close();
            }
        }

        /// <summary>
        /// Reuses the instance when it already is a SqlDataConnection; otherwise the factory builds
        /// one from the generic connection's data.
        /// </summary>
        protected override SqlDataConnection CreateConnection(IGenericDataConnection connection)
        {
            return (connection as SqlDataConnection) ?? _sqlDataConnectionFactory.FromGenericConnection(connection);
        }

        /// <summary>
        /// Called by the base class when it connects; opens the connection passing true.
        /// </summary>
        protected override void Connect(SqlDataConnection connection)
        {
            connection.Open(true);
        }
    }
}

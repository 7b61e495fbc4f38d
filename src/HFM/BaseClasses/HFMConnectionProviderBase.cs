/*
 * Abstract base for HFM connection providers that log in with credentials. It builds the provider
 * descriptor and seeds a generic connection's configuration with empty HFM keys before applying
 * saved settings. It also closes a document's open HFM connections. Connect first opens the server
 * connection, and reports an error and stops if the connection is still closed and login was not
 * cancelled. Otherwise it opens the application, unless the login cached in
 * CredentialsByEndpointName for the connection's endpoint was cancelled.
 */
using System;
using System.Collections.Generic;
using Data;
using global::Data.Enums;
using DataAdaptors.Common.BaseClasses;
using DataAdaptors.Common.Contracts;
using DataAdaptors.Common.GenericDataConnection;
using HFM.DataConnections;
using static HFM.Helpers.Enums;
using Common.Enums;
using HFM.Constants;
using Services.Application.Contracts.MessageService;
using System.Linq;
using HFM.Helpers;
using HFM.Properties;

namespace HFM.BaseClasses
{
    public abstract class HFMConnectionProviderBase<T> : CredentialsBasedConnectionProvider<T>
        where T : HFMConnectionBase
    {
        protected const string DATA_ADAPTOR_TYPE = "Oracle HFM";
        /// <summary>
        /// Passed with the version to GetMappingPrefix to form the mapping column header prefix.
        /// </summary>
        protected const string DATA_ADAPTOR_TYPE_MAPPING_PREFIX = "HFM";

        protected HFMConnectionProviderBase(IMessageService messageService)
            : base(messageService)
        {
        }

        public override bool UsesMappings => true;

        /// <summary>
        /// Builds the descriptor for derived providers. The provider and editor types are stored as
        /// assembly-qualified names so they can be resolved later by name, and UseMappings is fixed
        /// to true to match UsesMappings.
        /// </summary>
        protected ConnectionProviderInfo GetInfo(string userInterfaceDict, string version,
            List<string> supportedVersions, Type editorType)
        {
            return new ConnectionProviderInfo
            {
                Icon = "pack://application:,,,/GalveRia.HFM;component/Images/Hfm.png",
                TypeName = GetType().AssemblyQualifiedName,
                ConnectionType = ConnectionTypeName,
                UseMappings = true,
                MappingColumnHeaderPrefix = GetMappingPrefix(version, DATA_ADAPTOR_TYPE_MAPPING_PREFIX),
                EditorTypeName = editorType.AssemblyQualifiedName,
                UserInterfaceDictionaryUri = userInterfaceDict,
                DisplayOrder = ConnectionProviderOrder.HFM,
                SupportedVersions = supportedVersions,
                AdaptorType = DATA_ADAPTOR_TYPE
            };
        }

        /// <summary>
        /// Every HFM key is added with an empty value before UpdateConfiguration runs, so keys
        /// absent from the saved settings still exist afterwards.
        /// </summary>
        protected void AddConfigurations(IEnumerable<KeyValuePair<string, string>> configurationSettings,
            IGenericDataConnection connection)
        {
            connection.ConnectionType = ConnectionTypeName;
            connection.Configuration.Add("EndpointName", string.Empty);
            connection.Configuration.Add("ClusterName", string.Empty);
            connection.Configuration.Add("ApplicationName", string.Empty);
            connection.Configuration.Add("POV_Scenario", string.Empty);
            connection.Configuration.Add("POV_View", string.Empty);
            connection.Configuration.Add("POV_ICP", string.Empty);
            connection.Configuration.Add("POV_Scenario_Path", string.Empty);
            connection.Configuration.Add("POV_View_Path", string.Empty);
            connection.Configuration.Add("POV_ICP_Path", string.Empty);
            connection.Configuration.Add("Domain", string.Empty);

            connection.UpdateConfiguration(configurationSettings);
        }


        /// <summary>
        /// Only connections whose type is in the list and that are HFMConnectionBase instances are
        /// considered; OfType drops any other kind. Connections not in Pass status are left open as
        /// they are.
        /// </summary>
        protected void CloseConnections(IRatDocument ratDocument, IReadOnlyCollection<string> supportedConnectionTypes)
        {
            var allConnections = ratDocument.Connections.Items
                .Where(conn => supportedConnectionTypes.Contains(conn.ConnectionType))
                .OfType<HFMConnectionBase>();
            foreach (var conn in allConnections)
            {
                if (conn.Status == DataAdaptorStatus.Pass)
                {
                    conn.CloseConnection();
                }
            }
        }

        protected override void Connect(T connection)
        {
            ConnectToServer(connection);
            // A user-cancelled login passes silently. Only a closed state without cancellation is
            // shown as an error, and the application is then not opened.
            if (!connection.LoginInfo.IsCancelledLoggingProcess && connection.ConnectionState == HFMConnectionState.ConnectionClosed)
            {
                MessageService.ShowError(
                    string.Format(Resources.HFMConnectionProviderServerConnectionEstablishingError,
                        connection.Name), Resources.HFMConnectionProviderInitialiseErrorCaption);
                return;
            }

            OpenApplication(connection);
        }

        protected override void NotifyAboutErrors(IGenericDataConnection connection)
        {
            MessageService.ShowWarning(string.Format(Resources.HFMConnectionProviderInitialiseErrorText,
                    connection.Name), Resources.HFMConnectionProviderInitialiseErrorCaption);
        }


        private static void ConnectToServer(T connection)
        {
            connection.OpenConnectionToServer();
        }

        private void OpenApplication(T connection)
        {
            if (!WasConnectionToEndpointCanceled(connection))
            {
                connection.OpenApplication(false);
            }
        }

        /// <summary>
        /// Looks up the login stored for this connection's endpoint name; with no stored entry the
        /// result is false, so the application is opened.
        /// </summary>
        private bool WasConnectionToEndpointCanceled(T connection)
        {
            return CredentialsByEndpointName.TryGetValue(GetEndpointName(connection), out var login) && login.IsCancelledLoggingProcess;
        }
    }
}

using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Common;
using Common.Extensions;
using Data;
using DataAdaptors.Common.Contracts;
using DataAdaptors.Common.GenericDataConnection;
using DataAdaptors.Common.Properties;
using EnsureThat;
using Services.Application.Contracts.MessageService;

namespace DataAdaptors.Common.BaseClasses
{
    /// <summary>
    /// This class contains the genric logic for the initialization and provides
    /// basic properties for connections using credentials
    /// </summary>
    /// <typeparam name="T">Type of the connection</typeparam>
    public abstract class CredentialsBasedConnectionProvider<T> : BaseConnectionProvider, ICredentialsBasedConnectionProvider
        where T : CredentialsBasedDataConnection
    {
        /// <summary>
        /// Dictionary containing cached UserLoginInfo objects for connection which were successfully opened.
        /// Key is the endpoint name, values are the cached logins.
        /// </summary>
        protected IDictionary<string, UserLoginInfo> CredentialsByEndpointName = new Dictionary<string, UserLoginInfo>();

        /// <summary>
        /// The credential cache lives for the life of this provider instance and is emptied only by
        /// ClearCachedCredentials.
        /// </summary>
        protected CredentialsBasedConnectionProvider(IMessageService messageService) : base(messageService)
        {
        }

        /// <summary>
        /// Initializes connections of the specified document.
        /// </summary>
        /// <param name="document">The document, which connections are to be initialized</param>
        /// <param name="connections">The document's connections to initialize.</param>
        public override void InitializeConnections(IRatDocument document, IEnumerable<IGenericDataConnection> connections)
        {
            // ToList takes a snapshot, because ReplaceGenericConnection changes
            // document.Connections while the loop is running.
            foreach (var conn in FilterSupportedConnections(connections).ToList())
            {
                try
                {
                    // Order matters here. Cached credentials must be applied before Connect to
                    // avoid a second login prompt. The cache is updated before the swap so that
                    // later connections to the same endpoint pick it up.
                    var newConn = CreateConnection(conn);
                    SetCachedCredentials(newConn);
                    Connect(newConn);
                    CacheUpdatedCredentials(newConn);
                    ReplaceGenericConnection(newConn, conn, document);
                }
                catch
                {
                    // Any exception from one connection only causes a warning to the user. The
                    // generic connection stays in the document unchanged and the next one is
                    // tried.
                    NotifyAboutErrors(conn);
                }
            }

            // Clear information in db regarding opened logging dialoges in connections.
            ClearConnectionCancellationInfo(document);
        }

        /// <summary>
        /// Creates new connection from generic one.
        /// </summary>
        /// <param name="connection">The connection, to create new from.</param>
        /// <returns>New created connection</returns>
        protected abstract T CreateConnection(IGenericDataConnection connection);        

        /// <summary>
        /// Connects see connection to server if nedded.
        /// </summary>
        /// <param name="connection">The connection to connect.</param>
        protected abstract void Connect(T connection);

        /// <summary>
        /// Clears internal credentials used for connetions.
        /// </summary>
        public void ClearCachedCredentials()
        {
            this.CredentialsByEndpointName.Clear();
        }

        protected virtual string GetEndpointName(IGenericDataConnection connection)
        {
            // The endpoint name is read from the connection's configuration under
            // EndpointNameConfigurationKey. Subclasses can change the key or the whole lookup.
            return connection.Configuration[EndpointNameConfigurationKey];
        }

        protected virtual string EndpointNameConfigurationKey
        {
            get { return "EndpointName"; }
        }

        protected virtual void NotifyAboutErrors(IGenericDataConnection conn)
        {
            this.MessageService.ShowWarning(string.Format(Resources.InitializeConnectionErrorMessage, conn.Name));
        }

        private void SetCachedCredentials(T connection)
        {
            var credentialsKey = this.GetEndpointName(connection);
            UserLoginInfo credentialsInfo;
            if (this.CredentialsByEndpointName.TryGetValue(credentialsKey, out credentialsInfo))
            {
                connection.SetLoginInfo(credentialsInfo);
            }
        }

        private void CacheUpdatedCredentials(T connection)
        {
            // A cancelled login is never cached. Otherwise later connections to the same endpoint
            // would inherit the cancellation.
            if (!connection.LoginInfo.IsCancelledLoggingProcess)
            {
                // The last successful login for an endpoint replaces any earlier cached one.
                this.CredentialsByEndpointName[this.GetEndpointName(connection)] = connection.LoginInfo;
            }
        }

        private void ReplaceGenericConnection(T newConnection, IGenericDataConnection oldConnection, IRatDocument document)
        {
            // The generic connection is removed before its typed replacement is added, so the
            // document never holds both at once.
            document.Connections.Remove(oldConnection);
            document.Connections.Add(newConnection);
        }

        private void ClearConnectionCancellationInfo(IRatDocument document)
        {
            // Only connections of type T are cleared. Connections belonging to other providers in
            // the same document are left as they are.
            var connectionTypesInDocument = document.Connections.Items.OfType<T>();
            foreach (var connectionTypeInDocument in connectionTypesInDocument)
            {
                connectionTypeInDocument.ClearLoggingCancelInfo();
            }
        }
    }
}

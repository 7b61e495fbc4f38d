/*
 * Hands the document's data connections to every connection provider the data service reports for
 * the document, either all connections, only those in use, or those picked by id. A full
 * initialization first clears cached credentials on providers that use credentials. Reinitializing
 * the used connections then raises a data-tags-changed event. The injected data service is the
 * only shared state and supplies both the providers and the in-use check.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Events;
using Common.Extensions;
using Data;
using DataAdaptors.Common.BaseClasses;
using DataAdaptors.Common.Contracts;
using Services.Contracts;
using Services.Contracts.Data;

namespace Services
{
    internal sealed class DataConnectionsService : IDataConnectionsService
    {
        private readonly IDataService _dataService;

        public DataConnectionsService(IDataService dataService)
        {
            _dataService = dataService;
        }

        public void InitializeConnections(IRatDocument document)
        {
            // Credentials are cleared before a full initialization so providers do not reuse
            // logins cached for a previously opened document.
            ClearCachedCredentials(document);
            InitializeConnections(document, document.Connections.Items);
        }

        /// <summary>
        /// Unlike InitializeConnections, this does not clear cached credentials, so providers may
        /// keep existing logins.
        /// </summary>
        public void ReInitializeUsedConnections(IRatDocument document)
        {
            InitializeConnections(document, GetUsedConnections(document));
            // Listeners are told data tags changed only after the used connections were
            // reinitialized, so they read refreshed data.
            DomainEvents.Raise(new Events.DataTagsChangedEvent());
        }

        /// <summary>
        /// Ids that match no connection are ignored, and a repeated id still yields its connection
        /// once, because the filter walks the document's connections rather than the ids.
        /// </summary>
        public void ReInitializeConnections(IRatDocument document, IEnumerable<string> connectionIds)
        {
            InitializeConnections(document, GetConnections(document, connectionIds));
        }

        private void ClearCachedCredentials(IRatDocument document)
        {
            foreach (var credentialsBasedConnectionProvider in GetCredentialsBasedConnectionProviders(document))
            {
                credentialsBasedConnectionProvider.ClearCachedCredentials();
            }
        }

        private IEnumerable<ICredentialsBasedConnectionProvider> GetCredentialsBasedConnectionProviders(IRatDocument document)
        {
            return GetAllConnectionProviders(document).OfType<ICredentialsBasedConnectionProvider>();
        }

        /// <summary>
        /// The data service is asked for providers on each call, so clearing credentials and
        /// initializing connections each make their own request.
        /// </summary>
        private IEnumerable<IConnectionProvider> GetAllConnectionProviders(IRatDocument document)
        {
            return _dataService.GetAvailableConnectionProviders(document);
        }

        private void InitializeConnections(IRatDocument document, IReadOnlyCollection<IGenericDataConnection> connections)
        {
            foreach (IConnectionProvider connectionProvider in GetAllConnectionProviders(document))
            {
                // Every available provider receives the same connection set; each provider decides
                // which connections it handles.
                connectionProvider.InitializeConnections(document, connections);
            }
        }

        /// <summary>
        /// The check is negated: a connection is kept when CheckConnectionNotInUse returns false.
        /// </summary>
        private IReadOnlyCollection<IGenericDataConnection> GetUsedConnections(IRatDocument document)
        {
            return document.Connections.Items
                .Where(connection => !_dataService.CheckConnectionNotInUse(document, connection))
                .ToReadOnly();
        }

        /// <summary>
        /// Matching is by UniqueId, and the ids are searched once per connection.
        /// </summary>
        private IReadOnlyCollection<IGenericDataConnection> GetConnections(IRatDocument document, IEnumerable<string> connectionIds)
        {
            return document.Connections.Items
                .Where(c => connectionIds.Contains(c.UniqueId))
                .ToList();
        }
    }
}

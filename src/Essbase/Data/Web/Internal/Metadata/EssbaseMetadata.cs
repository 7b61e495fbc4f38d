/*
 * Root of the metadata tree, mapping server names to ServerMetadata. AddServer creates an empty
 * server entry, registers it and returns it so the caller can fill in its applications.
 */
using System.Collections.Generic;
using Common.Extensions;
using EnsureThat;

namespace Essbase.Data.Web.Internal.Metadata
{
    internal sealed class EssbaseMetadata
    {
        private readonly IDictionary<string, ServerMetadata> _servers =
            new Dictionary<string, ServerMetadata>();

        public ServerMetadata this[string serverName]
        {
            get
            {
                Ensure.That(serverName, nameof(serverName)).IsNotNull();
                return _servers.TryGetValue(serverName);
            }
        }

        public IReadOnlyCollection<string> ServerNames => _servers.Keys.Order().ToReadOnly();

        public ServerMetadata AddServer(string serverName)
        {
            Ensure.That(serverName, nameof(serverName)).IsNotNullOrWhiteSpace();
            ServerMetadata server = new ServerMetadata();
            // Adding the same server name twice makes Dictionary.Add throw and leaves the first
            // entry in place.
            _servers.Add(serverName, server);
            return server;
        }
    }
}

/*
 * Creates connection proxies from an endpoint and credentials and keeps every one it creates. When
 * the application-closing event arrives, it disposes them all. A failure while disposing one
 * connection is logged as a warning and does not stop the rest from being disposed. The list is
 * then emptied.
 */
using System;
using System.Collections.Generic;
using Common.Events;
using Essbase.Data.Adomd;
using Essbase.Data.Interfaces;
using Prism.Logging;
using Services.Contracts.Events;
using EnsureThat;

namespace Essbase.ConnectionFactories
{
    internal sealed class AdomdConnectionFactory : IAdomdConnectionFactory, IHandles<ApplicationClosingEvent>
    {
        private readonly ILoggerFacade _logger;
        /// <summary>
        /// This list grows with each Create call and is emptied only by Handle. Connections that
        /// callers dispose themselves stay listed and are disposed again at shutdown.
        /// </summary>
        private readonly ICollection<AdomdConnectionProxy> _connections =
            new List<AdomdConnectionProxy>();

        public AdomdConnectionFactory(ILoggerFacade logger)
        {
            Ensure.That(logger, nameof(logger)).IsNotNull();
            _logger = logger;
        }

        public IEssbaseConnection Create(string endpoint, string userName, string password)
        {
            Ensure.That(endpoint, nameof(endpoint)).IsNotNullOrWhiteSpace();
            Ensure.That(userName, nameof(userName)).IsNotNullOrWhiteSpace();
            // An empty password passes this check, unlike an empty endpoint or user name.
            Ensure.That(password, nameof(password)).IsNotNull();

            AdomdConnectionProxy connection = new AdomdConnectionProxy(endpoint, userName, password);
            _connections.Add(connection);
            return connection;
        }

        public void Handle(ApplicationClosingEvent @event)
        {
            foreach (AdomdConnectionProxy connection in _connections)
            {
                try
                {
                    connection.Dispose();
                }
                catch (Exception exc)
                {
                    _logger.Log($"Error occurred during disposing Adomd Essbase connection: {exc}",
                        Category.Warn, Priority.None);
                }
            }

            _connections.Clear();
        }
    }
}

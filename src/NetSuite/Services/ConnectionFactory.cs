using System;
using System.Collections.Generic;
using Data.Events;
using DataAdaptors.Common.Contracts;
using EnsureThat;
using NetSuite.DataConnections;
using Omu.ValueInjecter;

namespace NetSuite.Services
{
    /// <summary>
    /// Makes NetSuite connections and keeps those it made, so that a closing document closes
    /// them.
    /// </summary>
    public class ConnectionFactory : IConnectionFactory
    {
        private readonly Func<NetSuiteDataConnection> _connectionFactory;
        private readonly List<NetSuiteDataConnection> _connections = new List<NetSuiteDataConnection>();

        public ConnectionFactory(Func<NetSuiteDataConnection> connectionFactory)
        {
            Ensure.That(connectionFactory, nameof(connectionFactory)).IsNotNull();
            _connectionFactory = connectionFactory;
        }

        public NetSuiteDataConnection Create()
        {
            var connection = _connectionFactory();
            _connections.Add(connection);
            return connection;
        }

        /// <summary>
        /// A NetSuite connection is handed back as it is; any other generic connection is copied
        /// into a new one. Null gives null.
        /// </summary>
        public NetSuiteDataConnection CreateFrom(IGenericDataConnection genericConnection)
        {
            if (genericConnection == null)
            {
                return null;
            }

            if (genericConnection is NetSuiteDataConnection netSuiteConnection)
            {
                return netSuiteConnection;
            }

            var connection = Create();
            connection.InjectFrom(genericConnection);
            return connection;
        }

        public void Handle(DocumentClosingEvent @event)
        {
            foreach (var connection in _connections)
            {
                connection.CloseConnection();
            }

            _connections.Clear();
        }
    }
}

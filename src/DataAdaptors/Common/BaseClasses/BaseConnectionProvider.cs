using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Common;
using Common.Extensions;
using Data;
using DataAdaptors.Common.Contracts;
using EnsureThat;
using Services.Application.Contracts.MessageService;

namespace DataAdaptors.Common.BaseClasses
{
    /// <summary>
    /// This class contains the generic logic for the initialization and provides
    /// generic properties for the data connection of specified type
    /// </summary>
    public abstract class BaseConnectionProvider : IConnectionProvider
    {
        protected IMessageService MessageService;

        protected BaseConnectionProvider(IMessageService messageService)
        {
            Ensure.That(messageService, "messageService").IsNotNull();
            MessageService = messageService;
        }

        /// <summary>
        /// Gets the connection type
        /// </summary>
        public abstract string ConnectionTypeName { get; }

        /// <summary>
        /// Gets a value indicating whether this connection provider uses mappings
        /// </summary>
        public abstract bool UsesMappings { get; }

        /// <summary>
        /// Gets the info.
        /// </summary>
        /// <returns>Info about the data connection provider</returns>
        public abstract ConnectionProviderInfo GetInfo();

        /// <summary>
        /// Gets data connection from specification
        /// </summary>
        /// <param name="configurationSettings">The got connection settings.</param>
        /// <returns>
        /// data connection according to specified configuration
        /// </returns>
        public abstract IGenericDataConnection GetConnection(IEnumerable<KeyValuePair<string, string>> configurationSettings);

        #region Default implementation

        /// <summary>
        /// Initializes connections of the specified document.
        /// </summary>
        /// <param name="document">The document, which connections are to be initialized</param>
        /// <param name="connections">The document's connections to initialize.</param>
        public abstract void InitializeConnections(IRatDocument document, IEnumerable<IGenericDataConnection> connections);

        /// <summary>
        /// Closes connections of the specified document.
        /// </summary>
        /// <param name="ratDocument">The document fith its connection, which are to be closed</param>
        public abstract void CloseConnections(IRatDocument ratDocument);

        #endregion

        #region Overrides
        /// <summary>
        /// ToString returns the connection type name, and GetHashCode depends on it. Changing one
        /// changes the other.
        /// </summary>
        public override string ToString()
        {
            return this.ConnectionTypeName;
        }

        public override int GetHashCode()
        {
            // The hash is derived from ConnectionTypeName, so providers with the same type name
            // hash alike. Equals is not overridden.
            return this.ToString().GetHashCode();
        }
        #endregion

        protected static IReadOnlyCollection<string> GetSupportedConnectionTypes(IEnumerable<string> supportedVersions, string dataAdaptorType)
        {
            // A blank or whitespace version gives the bare type. For example, versions "" and
            // "2.0" with type "X" give "X" and "X 2.0".
            return supportedVersions.Select(version =>
                string.IsNullOrWhiteSpace(version) ? dataAdaptorType : dataAdaptorType + " " + version).ToReadOnly();
        }

        protected static string GetConnectionType(string version, string dataAdaptorType)
        {
            // Only null or empty counts as no version here. A whitespace version still gets
            // appended, unlike in GetSupportedConnectionTypes.
            return string.IsNullOrEmpty(version)
                ? dataAdaptorType
                : dataAdaptorType + " " + version;
        }

        protected static string GetMappingPrefix(string version, string dataAdaptorTypeMappingPrefix)
        {
            return string.IsNullOrEmpty(version)
                ? dataAdaptorTypeMappingPrefix
                : dataAdaptorTypeMappingPrefix + " " + version;
        }

        protected string GetValueString(string configurationItemName, string configurationItemValue)
        {
            // For example, a name "Server" and a value "db1" give "Server : db1".
            return configurationItemName + " : " + configurationItemValue;
        }

        protected IEnumerable<IGenericDataConnection> FilterSupportedConnections(IEnumerable<IGenericDataConnection> connections)
        {
            var supportedConnectionTypes = GetInfo().GetSupportedConnectionTypes();

            // Connection types are matched exactly against the provider's supported names,
            // including any version suffix.
            return connections.Where(c => supportedConnectionTypes.Contains(c.ConnectionType));
        }
    }
}

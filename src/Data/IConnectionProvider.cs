/*
 * Creates data connections from key-value settings and sets them up or closes them per document;
 * settings come as a pair sequence, so the type does not exclude duplicate keys.
 */
using System.Collections.Generic;
using DataAdaptors.Common.Contracts;

namespace Data
{
    public interface IConnectionProvider
    {
        string ConnectionTypeName { get; }

        bool UsesMappings { get; }

        IGenericDataConnection GetConnection(
            IEnumerable<KeyValuePair<string, string>> configurationSettings);

        ConnectionProviderInfo GetInfo();

        void InitializeConnections(IRatDocument document, IEnumerable<IGenericDataConnection> connections);

        void CloseConnections(IRatDocument ratDocument);
    }
}

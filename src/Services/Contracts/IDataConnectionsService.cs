/*
 * Contract to initialize a document's data connections, or to reinitialize either the used ones or
 * a given set of ids.
 */
using Data;

using System.Collections.Generic;

namespace Services.Contracts
{
    public interface IDataConnectionsService
    {
        void InitializeConnections(IRatDocument document);
        void ReInitializeUsedConnections(IRatDocument document);
        void ReInitializeConnections(IRatDocument document, IEnumerable<string> connectionIds);
    }
}

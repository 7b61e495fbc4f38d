/*
 * Creates NetSuite data connections, either new or from a generic connection, and handles the
 * document closing event.
 */
using DataAdaptors.Common.Contracts;
using Common.Events;
using NetSuite.DataConnections;
using Data.Events;
using Services.Application.Contracts;
using Services.Contracts;

namespace NetSuite.Services
{
    public interface IConnectionFactory: IHandles<DocumentClosingEvent>
    {
        NetSuiteDataConnection CreateFrom(IGenericDataConnection genericConnection);
        NetSuiteDataConnection Create();
    }
}

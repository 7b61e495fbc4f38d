/*
 * Connection-editor contract: the caller sets Document and Provider, connections are loaded and
 * tested, and two events report server connection and saving.
 */
using System;
using System.Windows;

namespace Data
{
    public interface IEditConnections
    {
        ConnectionEditorHeaderInfo Header { get; }
        IRatDocument Document { get; set; }
        IConnectionProvider Provider { get; set; }

        bool AreAnyChangesMade { get; }

        void TestConnections();

        event EventHandler<ConnectToServerEventArgs> ConnectToServer;
        event EventHandler<RequestCloseEventArgs> SavedConnection;

        bool DoesUseMappings { get; }
        bool IsInEditingMode { get; }
        void LoadConnections();
    }
}

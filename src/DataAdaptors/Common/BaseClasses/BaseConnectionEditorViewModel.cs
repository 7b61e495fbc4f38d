/*
 * Base for view models that list and edit a document's data connections for one provider. A caller
 * assigns Document and Provider, then calls LoadConnections. That call filters the document's
 * connections by the provider's supported types and hands each one, in name order, to the derived
 * AddConnection. Derived classes supply the header, connection testing and the mapping flag, and
 * use the two protected raise helpers to tell listeners about server connection requests and saved
 * connections.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Common.ViewModelInfrastructure;
using Data;
using DataAdaptors.Common.Contracts;
using DataAdaptors.Common.GenericDataConnection;
using Kent.Boogaart.HelperTrinity.Extensions;

namespace DataAdaptors.Common.BaseClasses
{
    public abstract class BaseConnectionEditorViewModel<T> : ValidatableViewModel, IEditConnections
        where T : GenericDataConnection.GenericDataConnection
    {
        private bool _isInEditingMode;

        public event EventHandler<ConnectToServerEventArgs> ConnectToServer;
        public event EventHandler<RequestCloseEventArgs> SavedConnection;

        public virtual void LoadConnections()
        {
            // This is null when Provider is null. In that case, or when the list is empty, nothing
            // is loaded and no change notification is raised.
            var supportedConnectionTypes = Provider?.GetInfo().GetSupportedConnectionTypes();
            if (supportedConnectionTypes == null || !supportedConnectionTypes.Any())
            {
                return;
            }

            foreach (var connection in Document.Connections.Items
                .OrderBy(c => c.Name)
                .Where(c => supportedConnectionTypes.Contains(c.ConnectionType)))
            {
                AddConnection(connection);
            }

            OnPropertyChanged("Connections");
        }

        protected abstract void AddConnection(IGenericDataConnection genericDataConnection);

        protected void RaiseConnectToServer(ConnectToServerEventArgs args)
        {
            ConnectToServer?.Raise(this, args);
        }

        protected void RaiseSavedConnection(RequestCloseEventArgs args)
        {
            SavedConnection?.Raise(this, args);
        }

        public abstract ConnectionEditorHeaderInfo Header { get; }

        public abstract void TestConnections();

        public IRatDocument Document { get; set; }
        public IConnectionProvider Provider { get; set; }

        public bool IsInEditingMode
        {
            get { return _isInEditingMode; }
            protected set { SetValue(ref _isInEditingMode, value, "IsInEditingMode"); }
        }

        public bool AreAnyChangesMade
        {
            get;
            protected set;
        }

        public abstract bool DoesUseMappings { get; }

        /// <summary>
        /// The property is getter-only, so the collection instance stays the same and bindings to
        /// it remain valid; only its contents change.
        /// </summary>
        public ObservableCollection<T> Connections { get; } = new ObservableCollection<T>();

        protected BaseConnectionEditorViewModel()
        {
        }
    }
}

/*
 * Read-only view of an existing HFM connection, filled in by the constructor from the parent's
 * selected connection. The endpoint, cluster and application lists each get the connection's
 * single stored value, which is then selected. For a null connection the name is null and the
 * lists stay empty.
 */
using System.Linq;
using HFM.DataConnections;
using HFM.Properties;
using Services.Application.Contracts;
using Prism.Logging;
using Services.Application.Contracts.MessageService;

namespace HFM.ConnectionEditorForm
{
    public sealed class ViewHfmConnectionViewModel : HfmConnectionViewModelBase
    {
        public override string SaveButtonText { get; } =
            Resources.HFMConnectionEditorViewEditSaveButtonContent;

        public ViewHfmConnectionViewModel(IBusyService busyService, IMessageService messageService, ILoggerFacade logger,
            ConnectionEditorViewModel parent)
            : base(busyService, messageService, logger, parent)
        {
            LoadForm(Parent.SelectedConnection);
        }

        private void LoadForm(HFMConnectionBase connection)
        {
            Name = connection?.Name;
            LoadEndpoints(connection);
            LoadClusters(connection);
            LoadApplications(connection);
            LoadPovDefaults(connection);
        }

        private void LoadEndpoints(HFMConnectionBase connection)
        {
            Endpoints.Clear();
            if (connection == null)
            {
                return;
            }
            // The list was just cleared and one item added, so Single picks that item.
            Endpoints.Add(new EndpointViewModel(connection.EndpointName, null));
            SelectedEndpoint = Endpoints.Single();
        }

        /// <summary>
        /// Replaces the cluster list with the connection's own cluster name and selects it.
        /// </summary>
        protected override void LoadClusters(HFMConnectionBase connection)
        {
            Clusters.Clear();
            if (connection == null)
            {
                return;
            }
            Clusters.Add(connection.ClusterName);
            SelectedCluster = connection.ClusterName;
        }

        protected override void LoadApplications(HFMConnectionBase connection)
        {
            Applications.Clear();
            if (connection == null)
            {
                return;
            }

            Applications.Add(connection.ApplicationName);
            SelectedApplication = connection.ApplicationName;
        }
    }
}

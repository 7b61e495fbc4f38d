/*
 * Fills in the HFM-specific parts that the abstract multi-adaptor configuration view model asks
 * for: the adaptor type name, the Hfm export source, a collapsed connection selector, how a
 * connection is wrapped, and no cell text. The constructor resolves the connection provider and
 * the view from the Unity container. The base class then uses Provider in GetConnections to list
 * connections and View in Grid to find the grid.
 */
using System.Diagnostics.CodeAnalysis;
using Telerik.Windows.Data;

using Common;
using DataAdaptors.Common.GenericDataConnection;
using DataAdaptors.Common;
using Services;
using Services.Presentation.Contracts;
using Data;
using Services.Contracts.Data;
using Services.Contracts.Validation;
using Services.Contracts.CurrentDocument;
using Services.Contracts.Mapping;
using DataAdaptors.Common.Contracts;
using System.Linq.Expressions;
using Data.Interfaces;
using HFM.DataConnections;
using Common.ViewModelInfrastructure;
using Unity;
using CommonServiceLocator;
using Services.Application.Contracts.Events;

namespace HFM
{
    /// <summary>
    ///  ViewModel for <see cref="HFMMultiAdaptorConfigurationView"/> used for exporting data in HFM.
    /// </summary>
    public class HFMMultiAdaptorConfigurationViewModel : MultiAdaptorConfigurationViewModel
    {
        public override System.Windows.Visibility ConnectionsVisibility => System.Windows.Visibility.Collapsed;
        public override string AdaptorType => typeof(HFMDataAdaptor).FullName;

        public override GridViewExportSource ExportSource
        {
            get
            {
                return GridViewExportSource.Hfm;
            }
        }

        public HFMMultiAdaptorConfigurationViewModel(IUnityContainer container, IDataService dataService,
            IDocumentEditorState documentEditorState) : base(dataService, documentEditorState)
        {
            // Provider has to be set before LoadRows runs, because GetConnections reads
            // Provider.GetInfo().TypeName to choose which stored connections to list.
            Provider = container.Resolve<HFMConnectionProvider>();
            View = container.Resolve<HFMMultiAdaptorConfigurationView>();
        }

        /// <summary>
        /// GetConnections calls this for each generic connection that is not already an
        /// HFMConnectionBase, so that connection is wrapped in a new HFMDataConnection.
        /// </summary>
        public override HFMConnectionBase CreateConnection(IGenericDataConnection connection)
        {
            return new HFMDataConnection(connection);
        }

        /// <summary>
        /// Reports that this adaptor does not use the text of grid cells.
        /// </summary>
        public override bool DoesAdaptorUsesCellText()
        {
            return false;
        }
    }
}

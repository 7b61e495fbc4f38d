using System.Collections.Generic;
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

namespace HFM
{
    /// <summary>
    ///  ViewModel for <see cref="HFMDataAdaptorConfiguration"/> used for exporting data in HFM.
    /// </summary>
    public class HFMDataAdaptorConfigurationViewModel : DataAdaptorConfigurationViewModel
    {
        public HFMDataAdaptorConfigurationViewModel(IDocumentEditorState documentEditorState, IDataService dataService,
            IValidationService validationService, ICurrentDocumentService currentDocumentService,
            IMappingService mappingService, IGenericDataObjectFactory genericDataObjectFactory) : base(documentEditorState, dataService,
            validationService, currentDocumentService, mappingService, genericDataObjectFactory)
        {
        }


        /// <summary>
        /// Returns data adaptor type as string.
        /// </summary>
        /// <returns></returns>
        protected override string GetAdaptorType()
        {
            // The full type name identifies which adaptor this configuration belongs to, so it
            // must match the adaptor class exactly.
            return typeof(HFMDataAdaptor).FullName;
        }


        /// <summary>
        /// Returns supported connection types of the connection provider.
        /// </summary>
        /// <returns></returns>
        public override IReadOnlyCollection<string> GetConnectionProviderSupportedConnectionTypes()
        {
            // The available connection types come straight from the provider, so the list shown
            // here never differs from what the provider accepts.
            return HFMConnectionProvider.SupportedConnectionTypes;
        }


        /// <summary>
        /// Creates a new connection of HFM type.
        /// </summary>
        /// <param name="connection"></param>
        /// <returns></returns>
        public HFMConnectionBase CreateConnection(IGenericDataConnection connection)
        {
            // A new wrapper is built around the generic connection on every call; no instance is
            // cached.
            return new HFMDataConnection(connection);
        }

        /// <summary>
        /// Casts the base connection to derived connection of HFM type.
        /// </summary>
        /// <param name="conn"></param>
        /// <returns></returns>
        public override HFMConnectionBase GetConnection(IGenericDataConnection conn)
        {
            // Only the runtime type of the argument is checked: the argument is cast when it
            // is already an HFMDataConnection and wrapped in a new one otherwise.
            return conn.GetType() == typeof(HFMDataConnection) ?
                (HFMConnectionBase)conn : CreateConnection(conn);
        }

        /// <summary>
        /// Returns whether text is displayed by multi adaptor configuration grid view cell or not.
        /// </summary>
        public override bool UsesCellText => false;

        /// <summary>
        /// Returns connection type as string.
        /// </summary>
        protected override string ConnectionType => typeof(HFMConnectionProvider).AssemblyQualifiedName;
    }
}

namespace HFM.HFM_11._1._2._3 {
    using System.Collections.Generic;

    using global::Data.Interfaces;

    using DataAdaptors.Common.Contracts;

    using DataConnections;

    using Services.Contracts.CurrentDocument;
    using Services.Contracts.Data;
    using Services.Contracts.Mapping;
    using Services.Contracts.Validation;
    using Services.Presentation.Contracts;

    /// <summary>
    /// The view model for HFM 11.1.2.3 DataAdaptor configuration.
    /// </summary>
    public class HFM_11_1_2_3_DataAdaptorConfigurationViewModel : DataAdaptorConfigurationViewModel {
        /* Constructors */
        /// <summary>
        /// Initializes a new instance of the <see cref="HFM_11_1_2_3_DataAdaptorConfigurationViewModel"/> class.
        /// </summary>
        /// <param name="documentEditorState">The document editor state.</param>
        /// <param name="dataService">The data service.</param>
        /// <param name="validationService">The validation service.</param>
        /// <param name="currentDocumentService">The current document service.</param>
        /// <param name="mappingService">The mapping service.</param>
        /// <param name="genericDataObjectFactory">The generic data object factory.</param>
        public HFM_11_1_2_3_DataAdaptorConfigurationViewModel(
            IDocumentEditorState documentEditorState,
            IDataService dataService,
            IValidationService validationService,
            ICurrentDocumentService currentDocumentService,
            IMappingService mappingService,
            IGenericDataObjectFactory genericDataObjectFactory
        )
            : base(documentEditorState, dataService, validationService, currentDocumentService, mappingService, genericDataObjectFactory) {
        }

        /* Methods */
        protected override string GetAdaptorType() {
            // Returns the adaptor's full type name, not the assembly-qualified name used for
            // ConnectionType, so callers matching on it must compare against FullName.
            return typeof(HFM_11_1_2_3_DataAdaptor).FullName;
        }

        /// <summary>
        /// Gets the connection provider supported connection types.
        /// </summary>
        /// <returns>The supported connection types.</returns>
        public override IReadOnlyCollection<string> GetConnectionProviderSupportedConnectionTypes() {
            // Exposes the provider's own list so the screen offers only connection types this HFM
            // version can open.
            return HFM_11_1_2_3_ConnectionProvider.SupportedConnectionTypes;
        }

        /// <summary>
        /// Gets the connection.
        /// </summary>
        /// <param name="genericConnection">The generic connection information.</param>
        /// <returns>The HFM 11.1.2.3 connection.</returns>
        public override HFMConnectionBase GetConnection(IGenericDataConnection genericConnection) {
            return genericConnection as HFM_11_1_2_3_DataConnection ?? new HFM_11_1_2_3_DataConnection(genericConnection);
        }

        /// <summary>
        /// Used to denote if the connection uses Cell Text in addition to Cell Values
        /// </summary>
        /// <value><c>true</c> if the connection uses Cell Text</value>
        public override bool UsesCellText {
            get {
                // Always true here, so cell text is handled along with cell values for this
                // version.
                return true;
            }
        }

        /* Properties */
        protected override string ConnectionType {
            get {
                // Assembly-qualified, unlike GetAdaptorType, so the provider type can be resolved
                // from a string across assemblies.
                return typeof(HFM_11_1_2_3_ConnectionProvider).AssemblyQualifiedName;
            }
        }
    }
}

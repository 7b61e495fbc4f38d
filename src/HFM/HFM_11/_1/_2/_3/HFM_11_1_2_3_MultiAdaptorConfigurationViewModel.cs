namespace HFM.HFM_11._1._2._3 {
    using System.Windows;

    using DataAdaptors.Common.Contracts;

    using DataConnections;

    using Unity;

    using Services.Contracts.Data;
    using Services.Presentation.Contracts;

    /// <summary>
    /// The view model for HFM 11.1.2.3 multi DataAdaptor configuration.
    /// </summary>
    public class HFM_11_1_2_3_MultiAdaptorConfigurationViewModel : MultiAdaptorConfigurationViewModel {
        /* Constructors */
        /// <summary>
        /// Initializes a new instance of the <see cref="HFM_11_1_2_3_MultiAdaptorConfigurationViewModel"/> class.
        /// </summary>
        /// <param name="container">The unity container.</param>
        /// <param name="dataService">The dataService.</param>
        /// <param name="documentEditorState">The documentEditorState Panes.</param>
        public HFM_11_1_2_3_MultiAdaptorConfigurationViewModel(
            IUnityContainer container,
            IDataService dataService,
            IDocumentEditorState documentEditorState
        )
            : base(dataService, documentEditorState) {
            // Provider and View are resolved from the container rather than passed in, so both
            // must be registered in Unity before this view model is built.
            this.Provider = container.Resolve<HFM_11_1_2_3_ConnectionProvider>();
            this.View = container.Resolve<HFM_11_1_2_3_MultiAdaptorConfigurationView>();
        }

        /// <summary>
        /// Gets the connection.
        /// </summary>
        /// <param name="connection">The generic connection information.</param>
        /// <returns>The new HFM 11.1.2.3 connection.</returns>
        public override HFMConnectionBase CreateConnection(IGenericDataConnection connection) {
            // Always builds a new connection, unlike the single-adaptor view model, which reuses
            // one that is already of this type.
            return new HFM_11_1_2_3_DataConnection(connection);
        }

        /// <summary>
        /// Used to denote if the connection uses Cell Text in addition to Cell Values
        /// </summary>
        /// <returns><c>true</c> if the connection uses Cell Text</returns>
        public override bool DoesAdaptorUsesCellText() {
            // Kept in step with UsesCellText on the single-adaptor view model, which also returns
            // true.
            return true;
        }

        /* Properties */
        public override Visibility ConnectionsVisibility {
            get {
                return Visibility.Visible;
            }
        }

        /// <summary>
        /// Full name, matching GetAdaptorType on the single-adaptor view model, so both screens
        /// refer to the same adaptor.
        /// </summary>
        public override string AdaptorType {
            get {
                return typeof(HFM_11_1_2_3_DataAdaptor).FullName;
            }
        }

        /// <summary>
        /// Grid exports from this screen use the HFM rule grid layout.
        /// </summary>
        public override Common.GridViewExportSource ExportSource {
            get {
                return Common.GridViewExportSource.Hfm11123;
            }
        }
    }
}

namespace HFM.HFM_11._1._2._3 {
    using System.Windows.Controls;

    /// <summary>
    /// The control for HFM 11.1.2.3 DataAdaptor configuration.
    /// </summary>
    public partial class HFM_11_1_2_3_DataAdaptorConfigurationView : UserControl {
        /// <summary>
        /// Initializes a new instance of the <see cref="HFM_11_1_2_3_DataAdaptorConfigurationView"/> class.
        /// </summary>
        public HFM_11_1_2_3_DataAdaptorConfigurationView() {
            // Loads the XAML-defined content; the control has no other logic.
            this.InitializeComponent();
        }
    }
}

namespace HFM.HFM_11._1._2._3 {
    using System.Windows.Controls;

    /// <summary>
    /// The control for HFM 11.1.2.3 multi DataAdaptor configuration.
    /// </summary>
    public partial class HFM_11_1_2_3_MultiAdaptorConfigurationView : UserControl {
        public HFM_11_1_2_3_MultiAdaptorConfigurationView() {
            // Loads the XAML-defined content; the control has no other logic.
            this.InitializeComponent();
        }
    }
}

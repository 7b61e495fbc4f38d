namespace HFM.HFMLogIn {
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for HFMLogInView.xaml
    /// </summary>
    public partial class HFMLogInView : UserControl {
        /// <summary>
        /// Initializes a new instance of the <see cref="HFMLogInView"/> class.
        /// </summary>
        public HFMLogInView() {
            // Loads the connect and cancel buttons defined in the XAML.
            this.InitializeComponent();
        }
    }
}

namespace GalveRia.DashboardPanel
{
    using System.Windows.Controls;
    /// <summary>
    /// Interaction logic for DashboardPanelView.xaml
    /// </summary>
    public partial class DashboardPanelView : UserControl
    {
        public DashboardPanelView()
        {
            // Loads the empty grid defined in the XAML.
            this.InitializeComponent();
        }
    }
}

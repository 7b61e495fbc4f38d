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
            // Loads the grid that shows the selected object.
            this.InitializeComponent();
        }
    }
}

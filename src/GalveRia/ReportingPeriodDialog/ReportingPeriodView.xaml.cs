using System.Windows.Controls;
namespace GalveRia.ReportingPeriodDialog
{
    /// <summary>
    /// Interaction logic for ReportingPeriodView.xaml
    /// </summary>
    public partial class ReportingPeriodView : UserControl
    {
        /// <summary>
        /// Holds no logic; everything is bound to the view model passed down as its DataContext.
        /// </summary>
        public ReportingPeriodView()
        {
            InitializeComponent();
        }
    }
}

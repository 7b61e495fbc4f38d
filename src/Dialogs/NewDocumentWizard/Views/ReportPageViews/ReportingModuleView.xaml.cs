using System.Windows.Controls;

namespace Dialogs.NewDocumentWizard.Views.ReportPageViews
{
    /// <summary>
    /// The authority and taxonomy parts of a fixed-format report's ReportingModuleViewModel.
    /// </summary>
    public partial class ReportingModuleView : UserControl
    {
        public ReportingModuleView()
        {
            InitializeComponent();
        }
    }
}

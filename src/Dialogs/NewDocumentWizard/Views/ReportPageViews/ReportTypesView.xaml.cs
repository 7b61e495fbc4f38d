using System.Windows.Controls;

namespace Dialogs.NewDocumentWizard.Views.ReportPageViews
{
    /// <summary>
    /// The report type choice (blank, from a Word or HTML document, from a template) of ReportTypesViewModel.
    /// </summary>
    public partial class ReportTypesView : UserControl
    {
        public ReportTypesView()
        {
            InitializeComponent();
        }
    }
}

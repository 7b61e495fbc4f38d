using System.Windows.Controls;

namespace Dialogs.NewDocumentWizard.Views.ReportPageViews
{
    /// <summary>
    /// Whether XBRL output is required, and the authority and taxonomy parts of XbrlDefaultAuthorityViewModel.
    /// </summary>
    public partial class XbrlDefaultAuthorityView : UserControl
    {
        public XbrlDefaultAuthorityView()
        {
            InitializeComponent();
        }
    }
}

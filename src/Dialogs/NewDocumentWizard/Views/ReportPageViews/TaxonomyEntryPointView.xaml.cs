using System.Windows.Controls;

namespace Dialogs.NewDocumentWizard.Views.ReportPageViews
{
    /// <summary>
    /// The taxonomy and entry point of TaxonomyEntryPointViewModel.
    /// </summary>
    public partial class TaxonomyEntryPointView : UserControl
    {
        public TaxonomyEntryPointView()
        {
            InitializeComponent();
        }
    }
}

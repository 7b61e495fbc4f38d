using System.Windows.Controls;

namespace Services.Serialization.TaxonomyLoading
{
    internal partial class LoadTaxonomyPackageResultView : UserControl
    {
        public LoadTaxonomyPackageResultView()
        {
            // The view is empty; the dialog gets its content from the view model.
            InitializeComponent();
        }
    }
}

using System.Windows.Controls;

namespace Services.Serialization.TaxonomyLoading
{
    internal partial class LoadTaxonomyPackageResultView : UserControl
    {
        public LoadTaxonomyPackageResultView()
        {
            // The grid lists the Results of the view model that the dialog host hands the view.
            InitializeComponent();
        }
    }
}

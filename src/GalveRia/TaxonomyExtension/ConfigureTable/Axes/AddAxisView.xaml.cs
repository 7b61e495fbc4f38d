using System.Windows.Controls;

namespace GalveRia.TaxonomyExtension.ConfigureTable.Axes
{
    /// <summary>
    /// Written plain: the view came without its XAML; it shows its view model's properties.
    /// </summary>
    public partial class AddAxisView : UserControl
    {
        public AddAxisView()
        {
            InitializeComponent();
        }
    }
}

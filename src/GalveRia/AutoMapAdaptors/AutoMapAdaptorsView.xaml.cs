using System.Windows.Controls;

namespace GalveRia.AutoMapAdaptors
{
    /// <summary>
    /// Written plain: the view came without its XAML; it shows its view model's properties.
    /// </summary>
    public partial class AutoMapAdaptorsView : UserControl
    {
        public AutoMapAdaptorsView()
        {
            InitializeComponent();
        }
    }
}

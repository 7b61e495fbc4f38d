using System.Windows.Controls;

namespace GalveRia.AutoMapAdaptors
{
    /// <summary>
    /// Written plain: the view came without its XAML; the behaviour is in AutoMapAdaptorsViewModel.
    /// </summary>
    public sealed partial class AutoMapAdaptorsView : UserControl
    {
        public AutoMapAdaptorsView()
        {
            InitializeComponent();
        }
    }
}

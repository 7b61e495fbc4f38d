using System.Windows.Controls;

namespace GalveRia.RollForward
{
    /// <summary>
    /// Written plain: the view came without its XAML; it shows its view model's properties.
    /// </summary>
    public partial class RollForwardView : UserControl
    {
        public RollForwardView()
        {
            InitializeComponent();
        }
    }
}

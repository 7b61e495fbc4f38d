using System.Windows.Controls;

namespace OneStream.Bindings
{
    /// <summary>
    /// Interaction logic for CreateBindingView.xaml
    /// </summary>
    public partial class CreateBindingView : UserControl
    {
        public CreateBindingView()
        {
            InitializeComponent();
        }
    }
}

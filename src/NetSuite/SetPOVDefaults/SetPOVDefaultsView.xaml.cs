using System.Windows.Controls;

namespace NetSuite.SetPOVDefaults
{
    /// <summary>
    /// Has no logic of its own; its DataContext is the dialog's SetPOVDefaultsViewModel.
    /// </summary>
    public partial class SetPOVDefaultsView : UserControl
    {
        public SetPOVDefaultsView()
        {
            InitializeComponent();
        }
    }
}

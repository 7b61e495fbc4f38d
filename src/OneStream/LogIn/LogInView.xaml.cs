using System.Windows.Controls;

namespace OneStream.LogIn
{
    /// <summary>
    /// The OneStream log-in dialog's content; its DataContext is the LogInViewModel.
    /// </summary>
    public partial class LogInView : UserControl
    {
        public LogInView()
        {
            InitializeComponent();
        }
    }
}

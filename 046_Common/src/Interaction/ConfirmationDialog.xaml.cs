using System.Windows;

namespace Common.Interaction
{
    /// <summary>
    /// Window that InteractionDialogAction opens for a confirmation; the content shows the
    /// notification and closes the window.
    /// </summary>
    internal partial class ConfirmationDialog : Window
    {
        public ConfirmationDialog()
        {
            InitializeComponent();
        }
    }
}

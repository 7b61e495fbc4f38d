using System.Windows;

namespace Common.Interaction
{
    internal partial class NotificationDialog : Window
    {
        /// <summary>
        /// The window is empty; InteractionDialogAction supplies its content and DataContext.
        /// </summary>
        public NotificationDialog()
        {
            InitializeComponent();
        }
    }
}

/*
 * Code-behind for the message box dialog view; it only loads the view's XAML markup.
 */
using System.Windows.Controls;

namespace Services.Application.MessageService
{
    public partial class MessageBoxDialogView : UserControl
    {
        public MessageBoxDialogView()
        {
            InitializeComponent();
        }
    }
}

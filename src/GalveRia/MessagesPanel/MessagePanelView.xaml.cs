/*
 * Hosts the message list and, when built with a view model, binds to it and hands it the grid, so
 * the view model can ungroup and scroll the grid as messages arrive.
 */
using System.Windows.Controls;

namespace GalveRia.MessagesPanel
{
    /// <summary>
    ///   Interaction logic for MessagePanelView.xaml
    /// </summary>
    public partial class MessagePanelView : UserControl
    {
        #region Constructors and Destructors

        public MessagePanelView()
        {
            InitializeComponent();
        }

        public MessagePanelView(MessagePanelViewModel messagePanelViewModel) : this()
        {
            DataContext = messagePanelViewModel;
            messagePanelViewModel.MessageGridView = MessagePanel_RadGridView;
        }

        #endregion
    }
}

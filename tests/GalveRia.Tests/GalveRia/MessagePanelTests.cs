using Common.Events;
using Data.Events;
using GalveRia.Tests.DocumentManagement;
using Services.Contracts.MessagePanel;
using Unity;
using Xunit;
using MessagePanelViewModel = global::GalveRia.MessagesPanel.MessagePanelViewModel;

namespace GalveRia.Tests.GalveRia
{
    /// <summary>
    /// The messages pane shows the MessagePanelViewModel; services write to IMessagePanel and the
    /// notification event reaches its handler. MainModule registers them, which Mono can't build
    /// (its editor view comes first), so this runs on Windows only.
    /// </summary>
    public class MessagePanelTests
    {
        [WindowsFact]
        public void Messages_written_to_the_message_panel_reach_the_view_model_the_messages_pane_shows()
        {
            var container = SaveFileTests.StartModules();
            var shown = container.Resolve<MessagePanelViewModel>();

            Assert.Same(shown, container.Resolve<IMessagePanel>());
            Assert.Same(shown, container.Resolve<IHandles<SendUserNotificationMessagesEvent>>(nameof(IMessagePanel)));
        }
    }
}

/*
 * Reports a save in the message panel under the save-document category, formatting the
 * SaveFileCommandDocumentSavedMessage resource with SaveFileProcessorParams.FilePath as argument
 * {0}.
 */
using System;
using Data;
using DocumentManagement.Properties;
using EnsureThat;
using Services.Contracts.MessagePanel;

namespace DocumentManagement.SaveFile.Services.SaveFileProcessors
{
    /// <summary>
    /// Posts an informational message naming the saved path to the message panel.
    /// </summary>
    internal sealed class MessagePanelProcessor : SaveFileProcessorBase
    {
        private readonly IMessagePanel _messagePanel;

        public MessagePanelProcessor(IMessagePanel messagePanel)
        {
            // A null panel is rejected at construction, not at the first save.
            Ensure.That(messagePanel, nameof(messagePanel)).IsNotNull();

            _messagePanel = messagePanel;
        }

        protected override void ProcessImpl(SaveFileProcessorParams @params)
        {
            // Unlike the open-file processor's Done status, this message uses Information.
            _messagePanel.AddMessage(
                new MessageItem
                {
                    Status = MessageItemStatusEnum.Information,
                    Category = MessageCategoryType.SaveDocument,
                    Message = string.Format(Resources.SaveFileCommandDocumentSavedMessage, @params.FilePath),
                    Date = DateTime.Now
                });
        }
    }
}

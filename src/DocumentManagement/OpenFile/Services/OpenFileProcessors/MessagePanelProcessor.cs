/*
 * Posts a message to the message panel when a document is opened, naming the opened path with
 * status Done and the load-document category. ProcessImpl is the override hook of
 * OpenFileProcessorBase, and GetMessagePattern picks the wording through IsLegacyDocument.
 */
using System;
using Data;
using EnsureThat;
using Services.Contracts.MessagePanel;

namespace DocumentManagement.OpenFile.Services.OpenFileProcessors
{
    internal sealed class MessagePanelProcessor : OpenFileProcessorBase
    {
        private readonly IMessagePanel _messagePanel;

        public MessagePanelProcessor(IMessagePanel messagePanel)
        {
            // A null panel fails here, at construction, rather than when the first file is opened.
            Ensure.That(messagePanel, "messagePanel").IsNotNull();

            _messagePanel = messagePanel;
        }

        /// <summary>
        /// The message pattern takes the opened path as argument {0}.
        /// </summary>
        protected override void ProcessImpl(IRatDocument document, string filePath)
        {
            // Date is the local time at which the message is posted.
            _messagePanel.AddMessage(new MessageItem
            {
                Status = MessageItemStatusEnum.Done,
                Category = MessageCategoryType.LoadDocument,
                Message = string.Format(GetMessagePattern(filePath), filePath),
                Date = DateTime.Now
            });
        }

        private string GetMessagePattern(string filePath)
        {
            // Only the wording differs between the two resources; both are formatted with the same
            // path.
            return IsLegacyDocument(filePath)
                ? Properties.Resources.OpenFileCommandLegacyDocumentOpenedMessage
                : Properties.Resources.OpenFileCommandDocumentOpenedMessage;
        }
    }
}

/*
 * Decides whether a path may be opened. A path that is not an existing file is rejected without
 * any message. An existing file with a supported extension is accepted. An existing file with any
 * other extension is rejected after an error naming the path is shown.
 */
using Common.Helpers;
using DocumentManagement.Properties;
using EnsureThat;
using Services.Application.Contracts.MessageService;

namespace DocumentManagement.OpenFile.Services
{
    internal sealed class FileCompatibilityVerifier : IFileCompatibilityVerifier
    {
        private readonly IFileExtensionVerifier _fileExtensionVerifier;
        private readonly IMessageService _messageService;

        public FileCompatibilityVerifier(
            IFileExtensionVerifier fileExtensionVerifier,
            IMessageService messageService)
        {
            Ensure.That(fileExtensionVerifier, nameof(fileExtensionVerifier)).IsNotNull();
            Ensure.That(messageService, nameof(messageService)).IsNotNull();

            _fileExtensionVerifier = fileExtensionVerifier;
            _messageService = messageService;
        }

        public bool VerifyFileCompatible(string filePath)
        {
            // Returning false here without a message makes a folder or a missing path end the open
            // attempt silently.
            if (!FileHelper.IsFile(filePath))
            {
                return false;
            }

            if (HasSupportedExtension(filePath))
            {
                return true;
            }

            // Reached only for an existing file whose extension the extension verifier rejects.
            ShowFileCompatibilityErrorMessage(filePath);

            return false;
        }

        private bool HasSupportedExtension(string filePath)
        {
            return _fileExtensionVerifier.HasSupportedExtension(filePath);
        }

        private void ShowFileCompatibilityErrorMessage(string filePath)
        {
            _messageService.ShowError(
                string.Format(Resources.OpenFileCommandEndFileOpenInCompatibleMessage, filePath));
        }
    }
}

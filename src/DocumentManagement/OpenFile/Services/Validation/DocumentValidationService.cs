/*
 * Runs the injected validators in array order and reports only the first failure, shown to the
 * user as an error message. An empty validator array makes every document valid.
 */
using System.Linq;
using DocumentManagement.OpenFile.Services.Validation;
using Data;
using EnsureThat;
using Services.Application.Contracts.MessageService;

namespace DocumentManagement.OpenFile.Services.Validation
{
    internal sealed class DocumentValidationService : IDocumentValidationService
    {
        private readonly IOpenDocumentValidator[] _documentValidators;
        private readonly IMessageService _messageService;

        public DocumentValidationService(
            IOpenDocumentValidator[] documentValidators,
            IMessageService messageService)
        {
            Ensure.That(documentValidators, "documentValidators").IsNotNull();
            Ensure.That(messageService, "messageService").IsNotNull();

            _documentValidators = documentValidators;
            _messageService = messageService;
        }

        public bool IsValid(IRatDocument document)
        {
            // Select is lazy, so FirstOrDefault stops calling validators once one fails;
            // validators later in the array never run for that document, and array order sets
            // which message the user sees.
            var notValidOpenResult = _documentValidators
                .Select(odv => odv.Validate(document))
                .FirstOrDefault(r => !r.IsSuccess);

            if (notValidOpenResult == null) return true; // if no notValidOpenResult - true

            ShowValidationErrorMessage(notValidOpenResult.ErrorMessage);
            return false;
        }

        private void ShowValidationErrorMessage(string errorMessage)
        {
            _messageService.ShowError(errorMessage);
        }
    }
}

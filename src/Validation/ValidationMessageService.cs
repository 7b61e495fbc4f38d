/*
 * Decides whether an action on a document may go ahead despite validation errors. With no errors
 * it answers yes without any dialog. Otherwise it builds a message from the blocking and
 * non-blocking error counts plus a continue question naming the document type. That message is
 * shown as an error question when any error is blocking and as a warning question otherwise, and
 * the action proceeds only when the user answers OK.
 */
using System.Windows;
using EnsureThat;
using Services.Application.Contracts.MessageService;
using Validation.Contracts;
using Validation.Properties;

namespace Validation
{
    internal sealed class ValidationMessageService : IValidationMessageService
    {
        private readonly IMessageService _messageService;

        public ValidationMessageService(IMessageService messageService)
        {
            Ensure.That(messageService, nameof(messageService)).IsNotNull();

            _messageService = messageService;
        }

        public bool ShouldContinueWithValidationErrors(ValidationResultContainer container, string documentType)
        {
            return !container.HasErrors || ShouldContinueWithValidationErrorsInternal(container, documentType);
        }

        private bool ShouldContinueWithValidationErrorsInternal(ValidationResultContainer container, string documentType)
        {
            var dialogMessage = CreateDialogMessage(container, documentType);

            // Any answer other than OK, including closing the dialog, returns false.
            return container.BlockingErrorCount > 0
                ? _messageService.ShowErrorQuestion(dialogMessage) == MessageBoxResult.OK
                : _messageService.ShowWarningQuestion(dialogMessage) == MessageBoxResult.OK;
        }

        private static string CreateDialogMessage(ValidationResultContainer container, string documentType)
        {
            return CreateValidationErrorsMessage(container) + string.Format(Resources.ContinueWithValidationErrorsMessage, documentType);
        }

        private static string CreateValidationErrorsMessage(ValidationResultContainer container)
        {
            // When both counts are positive, for example 2 blocking and 3 non-blocking, the
            // combined message is used; otherwise only one kind is described.
            return container.BlockingErrorCount > 0 && container.NonBlockingErrorCount > 0
                ? GetValidationErrorsHavingDifferentTypesMessage(container)
                : GetValidationErrorsHavingSingleTypeMessage(container);
        }

        private static string GetValidationErrorsHavingDifferentTypesMessage(ValidationResultContainer container)
        {
            return string.Format(Resources.SeveralBlockingAndNonBlockingErrorsMessage, container.BlockingErrorCount, container.NonBlockingErrorCount);
        }

        private static string GetValidationErrorsHavingSingleTypeMessage(ValidationResultContainer container)
        {
            // Singular and plural texts differ: 1 blocking error uses the single message, while 4
            // uses the formatted message with 4 filled in. Non-blocking counts follow the same
            // pattern only when there are no blocking errors.
            return container.BlockingErrorCount > 0
                ? container.BlockingErrorCount == 1
                    ? Resources.SingleBlockingErrorMessage
                    : string.Format(Resources.SeveralBlockingErrorsMessage, container.BlockingErrorCount)
                : container.NonBlockingErrorCount == 1
                    ? Resources.SingleNonBlockingErrorMessage
                    : string.Format(Resources.SeveralNonBlockingErrorsMessage, container.NonBlockingErrorCount);
        }
    }
}

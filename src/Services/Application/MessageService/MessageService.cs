/*
 * Shows message boxes by building a MessageBoxDialogViewModel and raising the interaction request
 * registered as "MessageBoxDialog" through the shared context. Each public method only fixes the
 * button set and icon: plain messages use OK, questions use YesNo, and error or warning questions
 * use OKCancel. The overloads without a caption use the default caption from the resources. Every
 * call ends in the five-argument ShowMessage, which returns the view model's result once the raise
 * has been dispatched.
 */
using EnsureThat;
using Services.Application.Contracts;
using Services.Application.Contracts.MessageService;
using Services.Application.Properties;
using System.Windows;
using Common;
using Common.Interaction;
using Prism.Interactivity.InteractionRequest;

namespace Services.Application.MessageService
{
    internal sealed class MessageService : IMessageService
    {
        private readonly IInteractionDialogService _interactionDialogService;
        private readonly IContext _context;

        public MessageService(IInteractionDialogService interactionDialogService, IContext context)
        {
            Ensure.That(interactionDialogService, nameof(interactionDialogService)).IsNotNull();
            Ensure.That(context, nameof(context)).IsNotNull();

            _interactionDialogService = interactionDialogService;
            _context = context;
        }

        /// <summary>
        /// The void overloads throw the result away; passing isConfirmationDefault true has no
        /// effect with OK alone, because the view model's default for OK is None.
        /// </summary>
        public void ShowError(string message)
        {
            ShowMessage(message, MessageBoxButton.OK, MessageBoxImage.Error, isConfirmationDefault: true);
        }

        /// <summary>
        /// Returns OK or Cancel; if no button command runs, the result is OK when
        /// isConfirmationDefault is true and Cancel otherwise.
        /// </summary>
        public MessageBoxResult ShowErrorQuestion(string message, bool isConfirmationDefault)
        {
            return ShowMessage(message, MessageBoxButton.OKCancel, MessageBoxImage.Error, isConfirmationDefault);
        }

        public void ShowInformation(string message)
        {
            ShowMessage(message, MessageBoxButton.OK, MessageBoxImage.Information, isConfirmationDefault: true);
        }

        public MessageBoxResult ShowQuestion(string message, bool isConfirmationDefault)
        {
            return ShowMessage(message, MessageBoxButton.YesNo, MessageBoxImage.Question, isConfirmationDefault);
        }

        public void ShowWarning(string message)
        {
            ShowMessage(message, MessageBoxButton.OK, MessageBoxImage.Warning, isConfirmationDefault: true);
        }

        public MessageBoxResult ShowWarningQuestion(string message, bool isConfirmationDefault)
        {
            return ShowMessage(message, MessageBoxButton.OKCancel, MessageBoxImage.Warning, isConfirmationDefault);
        }

        public MessageBoxResult ShowYesNoWarningQuestion(string message, bool isConfirmationDefault)
        {
            return ShowMessage(message, MessageBoxButton.YesNo, MessageBoxImage.Warning, isConfirmationDefault);
        }

        public void ShowError(string message, string caption)
        {
            ShowMessage(message, caption, MessageBoxButton.OK, MessageBoxImage.Error, isConfirmationDefault: true);
        }

        public void ShowInformation(string message, string caption)
        {
            ShowMessage(message, caption, MessageBoxButton.OK, MessageBoxImage.Information, isConfirmationDefault: true);
        }

        public MessageBoxResult ShowQuestion(string message, string caption, bool isConfirmationDefault)
        {
            return ShowMessage(message, caption, MessageBoxButton.YesNo, MessageBoxImage.Question, isConfirmationDefault);
        }

        public void ShowWarning(string message, string caption)
        {
            ShowMessage(message, caption, MessageBoxButton.OK, MessageBoxImage.Warning, isConfirmationDefault: true);
        }

        public MessageBoxResult ShowWarningQuestion(string message, string caption, bool isConfirmationDefault)
        {
            return ShowMessage(message, caption, MessageBoxButton.OKCancel, MessageBoxImage.Warning, isConfirmationDefault);
        }

        public MessageBoxResult ShowYesNoWarningQuestion(string message, string caption, bool isConfirmationDefault)
        {
            return ShowMessage(message, caption, MessageBoxButton.YesNo, MessageBoxImage.Warning, isConfirmationDefault);
        }

        /// <summary>
        /// Fills in the default caption from the resources and passes everything else to the full
        /// overload.
        /// </summary>
        private MessageBoxResult ShowMessage(string message, MessageBoxButton button, MessageBoxImage icon, bool isConfirmationDefault)
        {
            return ShowMessage(message, Resources.DefaultCaptionMessageBoxDialog, button, icon, isConfirmationDefault);
        }

        private MessageBoxResult ShowMessage(string message, string caption, MessageBoxButton button, MessageBoxImage icon, bool isConfirmationDefault)
        {
            // A new view model is built for each call, so the result of an earlier dialog never
            // carries over into this one.
            MessageBoxDialogViewModel messageBoxViewModel = new MessageBoxDialogViewModel(message, button, icon, isConfirmationDefault);

            // The raise goes through IContext so it happens on the context's synchronised thread;
            // with WpfContext it runs inline on the dispatcher thread and otherwise waits on the
            // dispatcher.
            _context.Invoke(() => GetMessageBoxDialogRequest().Raise(new Notification { Title = caption, Content = messageBoxViewModel }));

            // The result is read after Invoke returns; if no command has run by then, it is still
            // the default chosen in the view model's constructor.
            return messageBoxViewModel.MessageBoxResult;
        }

        private InteractionRequest<Notification> GetMessageBoxDialogRequest()
        {
            // The key must match the name used when the dialog is registered in
            // ServicesApplicationModule.
            return _interactionDialogService.GetInteractionRequest<InteractionRequest<Notification>>("MessageBoxDialog");
        }
    }
}

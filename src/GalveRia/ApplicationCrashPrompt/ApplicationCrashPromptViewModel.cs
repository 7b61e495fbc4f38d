using GalveRia.Commands.Contracts;
using System.Windows.Input;
using EnsureThat;
using GalveRia.Commands;
using Common.Commands;
using Services.Application.Contracts;
using Common.Helpers;
using Common.Interaction;
using DocumentManagement.Contracts;
using Services.Contracts;
using Services.Contracts.CurrentDocument;
using Services.SendEmail.SendFileTo;
using GalveRia.Properties;

namespace GalveRia.ApplicationCrashPrompt
{
    /// <summary>
    /// View model for prompt displayed when the application has crashed.
    /// </summary>
    internal sealed class ApplicationCrashPromptViewModel : NotificationDialogViewModelBase
    {
        #region  Constructors.... 

        /// <summary>
        /// Creates a new instance of the <see cref="ApplicationCrashPromptViewModel"/> type with
        /// the specified parameters.
        /// </summary>
        /// <param name="emailBugReportCommand">The email bug report command.</param>
        /// <param name="recoverCurrentDocumentCommand">The recover current document command.</param>
        /// <param name="openLogFileLocationCommand">The open log file location command.</param>
        /// <param name="busyService">The busy service.</param>
        public ApplicationCrashPromptViewModel(IEmailBugReportCommand emailBugReportCommand,
                                               IRecoverCurrentDocumentCommand recoverCurrentDocumentCommand,
                                               IOpenLogFileLocationCommand openLogFileLocationCommand,
                                               IBusyService busyService)
        {
            Ensure.That(emailBugReportCommand, "emailBugReportCommand").IsNotNull();
            Ensure.That(recoverCurrentDocumentCommand, "recoverCurrentDocumentCommand").IsNotNull();
            Ensure.That(openLogFileLocationCommand, "openLogFileLocationCommand").IsNotNull();
            Ensure.That(busyService, "busyService").IsNotNull();

            EmailBugReportCommand = emailBugReportCommand;
            OpenLogFileLocationCommand = openLogFileLocationCommand;
            RecoverCurrentDocumentCommand = recoverCurrentDocumentCommand;

            // The key must match the token name used by RecoverCurrentDocumentCommand, so the
            // prompt shows as busy while the recovered document is saving.
            BusyState = busyService.GetBusyState("ApplicationCrashPromptBusyState");
        } 

        #endregion 

        #region  Properties.... 

        /// <summary>
        /// Gets a bug report command which emails the helpdesk with a log file attached
        /// containing the details of the crash.
        /// </summary>
        public ICommand EmailBugReportCommand { get; }

        /// <summary>
        /// Gets a command which recovers the current document. 
        /// </summary>
        public ICommand RecoverCurrentDocumentCommand { get; }

        /// <summary>
        /// Gets a command which opens the log file location
        /// </summary>
        public ICommand OpenLogFileLocationCommand { get; }

        /// <summary>
        /// Gets the busy state for this view model's busy service
        /// </summary>
        public BusyState BusyState { get; }

        #endregion 
    }

    /// <summary>
    /// Defines the interface for the email bug report command.
    /// </summary>
    internal interface IEmailBugReportCommand : ICommand
    {
        
    }

    /// <summary>
    /// Emails the log file to the helpdesk.
    /// </summary>
    internal sealed class EmailBugReportCommand : AsyncRelayCommand, IEmailBugReportCommand
    {
        public EmailBugReportCommand()
        {
            InitializeDelegates(DoEmailBugReport);
        }

        /// <summary>
        /// Leaves without opening a mail window when no log file location can be found, so an empty
        /// attachment is never offered.
        /// </summary>
        private static void DoEmailBugReport()
        {
            var logFileLocation = LogHelper.TryGetLogFileLocation();

            if (string.IsNullOrWhiteSpace(logFileLocation))
            {
                // Do nothing, the log file location is invalid
                return;
            }

            SendLogFileToHelpdesk(logFileLocation);
        }

        private static void SendLogFileToHelpdesk(string logFileLocation)
        {
            var mail = new MAPI();
            mail.AddRecipientTo("support@helpdesk.example");
            mail.AddAttachment(logFileLocation);
            // Opens a mail window for the user to review and send, rather than sending the mail
            // silently.
            mail.SendMailPopup(Resources.ApplicationCrashPromptEmailSubject, Resources.ApplicationCrashPromptEmailBody);
        }
    }

    /// <summary>
    /// Defines the interface for the recover current document command.
    /// </summary>
    internal interface IRecoverCurrentDocumentCommand : ICommand
    {
    }

    /// <summary>
    /// Save the current file. 
    /// </summary>
    internal sealed class RecoverCurrentDocumentCommand : AsyncRelayCommand, IRecoverCurrentDocumentCommand
    {
        private readonly ISaveFileService _saveFileService;
        private readonly ICurrentDocumentService _currentDocumentService;
        private readonly ISuggestedFileNameService _suggestedFileNameService;
        private readonly Services.Application.Contracts.MessageService.IMessageService _messageService;
        private readonly IBusyService _busyService;

        public RecoverCurrentDocumentCommand(ISaveFileService saveFileService, ICurrentDocumentService currentDocumentService, ISuggestedFileNameService suggestedFileNameService, Services.Application.Contracts.MessageService.IMessageService messageService, IBusyService busyService)
        {
            Ensure.That(saveFileService, nameof(saveFileService)).IsNotNull();
            Ensure.That(currentDocumentService, nameof(currentDocumentService)).IsNotNull();
            Ensure.That(suggestedFileNameService, nameof(suggestedFileNameService)).IsNotNull();
            Ensure.That(messageService, nameof(messageService)).IsNotNull();
            Ensure.That(busyService, nameof(busyService)).IsNotNull();

            _saveFileService = saveFileService;
            _currentDocumentService = currentDocumentService;
            _suggestedFileNameService = suggestedFileNameService;
            _messageService = messageService;
            _busyService = busyService;

            InitializeDelegates(DoRecoverCurrentDocumentAsync);
        }

        /// <summary>
        /// Async void, so an exception thrown after the await is not returned to the caller. The
        /// warning and the path change happen before the save, so the save writes under the
        /// recovered name.
        /// </summary>
        private async void DoRecoverCurrentDocumentAsync()
        {
            ShowWarning();
            UpdateFilePath();

            await PerformSaveAsync();
        }

        private void ShowWarning()
        {
            _messageService.ShowWarning(Resources.ApplicationCrashPromptRecoverFileNotOverwriteMessage);
        }

        private void UpdateFilePath()
        {
            // The document is renamed to the "recovered" prefix plus the suggested default name,
            // so saving writes to that new name instead of overwriting the original file, which is
            // what the warning tells the user.
            _currentDocumentService.CurrentDocument.FilePath = Resources.ApplicationCrashPromptViewModelRecoveredText + GetDefaultDocumentName();
        }

        private string GetDefaultDocumentName()
        {
            return _suggestedFileNameService.GetDefaultFileName(_currentDocumentService.CurrentDocument);
        }

        private async System.Threading.Tasks.Task PerformSaveAsync()
        {
            // The token is disposed when the save finishes or throws, which clears the busy state
            // the prompt is bound to.
            using (_busyService.GetBusyStateToken("ApplicationCrashPromptBusyState"))   
            {
                // Success is reported only when the save completed; any other result passes
                // without a message.
                if (await SaveCurrentDocumentAsync() == SaveFileResult.Success)
                {
                    ReportRecoverySucess();
                }
            }
        }

        private async System.Threading.Tasks.Task<SaveFileResult> SaveCurrentDocumentAsync()
        {
            return await _saveFileService.SaveAsync(_currentDocumentService.CurrentDocument);
        }

        private void ReportRecoverySucess()
        {
            _messageService.ShowInformation(Resources.ApplicationCrashPromptViewModelRecoveredMessage);
        }
    }
}

/*
 * Deletes a draft template file after the user confirms a warning. The wizard parameter supplies
 * the folder and the description that name the file. If the file does not exist, the user gets an
 * information message instead of a prompt. Access and I/O failures during deletion are logged and
 * shown as error messages rather than thrown. On every path the backstage is closed at the end.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using EnsureThat;
using Data;
using Services.Application.Contracts.MessageService;
using log4net;
using System.Text;

namespace GalveRia.Commands
{
    public class DeleteFileCommand : Common.ViewModelInfrastructure.Command
    {
        #region Private members

        private readonly IMessageService _messageService;
        private ApplicationMenuViewModel _avm = null;
        /// <summary>
        /// Both fields are reset at the start of each Execute, so they hold only the latest run's
        /// path and existence result.
        /// </summary>
        private string path;
        private bool FileExists;
        private static readonly ILog _log = LogManager.GetLogger(typeof(DeleteFileCommand));
        #endregion
        #region Constructor
        public DeleteFileCommand(IMessageService messageService, ApplicationMenuViewModel avm)
        {
            Ensure.That(messageService, "messageService")
                .IsNotNull();
            Ensure.That(avm, "avm")
                .IsNotNull();

            _messageService = messageService;
            _avm = avm;
        }
        #endregion
        #region Command overrides
        public override bool CanExecute(object parameter)
        {
            // No open document is required; the command is disabled only while the window is
            // closing.
            return !_avm.IsInWindowClosingProcess;
        }
        #endregion
        #region private methods

        /// <summary>
        /// Override Execute method to delete a template.
        /// </summary>
        /// <param name="parameter">Execute method will perform on Selected Draft Template</param>
        public override void Execute(object parameter)
        {
            FileExists = false;
            path = string.Empty;
            // The as cast yields null for any parameter that is not a NewDocumentWizardParameter.
            var draftEntity = parameter as NewDocumentWizardParameter;
            // The file name is the description plus the .rapt extension, e.g. folder C:\Drafts and
            // description Budget give C:\Drafts\Budget.rapt.
            path = Path.Combine(draftEntity.Folder, draftEntity.Description + ".rapt");
            FileExists = CheckFileExists(path);
            if (FileExists)
            {
                var message = new StringBuilder();
                message.AppendLine(string.Format(GalveRia.Properties.Resources.DeleteFileCommandPromptDeleteTemplateMessage1, draftEntity .Description));
                message.AppendLine();
                message.Append(GalveRia.Properties.Resources.DeleteFileCommandPromptDeleteTemplateMessage2);
                // The two resource strings form a message that names the template and is followed
                // by a blank line; only an OK answer deletes, and any other answer leaves the file
                // in place.
                if (_messageService.ShowWarningQuestion(message.ToString(), false) == MessageBoxResult.OK)
                {
                    try
                    {
                        _log.InfoFormat("Delete template {0}", path);
                        File.Delete(path);
                    }
                    catch (UnauthorizedAccessException ex)
                    {
                        // A permission failure shows a localized message containing the path,
                        // prefixed with the product name.
                        _log.Error($"An exception during deleting template file '{path}' : {ex}");
                        _messageService.ShowError(string.Format("GalveRia " + GalveRia.Properties.Resources.DeleteFileCommandUnauthorisedExceptionMessage, path));
                    }
                    catch (IOException ex)
                    {
                        // Other I/O failures, such as the file being in use, show the exception's
                        // own message.
                        _log.Error($"An exception during deleting template file '{path}' : {ex}");
                        _messageService.ShowError(ex.Message);
                    }
                }
            }
            else
            {
                var message = string.Format(GalveRia.Properties.Resources.DeleteFileCommandTemplateNotFound, draftEntity.Description);
                _messageService.ShowInformation(message);
            }

            // Reached after a deletion, a cancel, a not-found message or a caught error, so the
            // backstage always closes once the command finishes.
            _avm.IsBackstageOpen = false;
        }       
        private bool CheckFileExists(string path)
        {
            return File.Exists(path);
        }
        #endregion

    }
}

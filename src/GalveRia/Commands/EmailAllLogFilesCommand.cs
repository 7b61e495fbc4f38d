/*
 * Zips the folder holding the application's log file into the temp folder, then opens a mail popup
 * with the zip attached, or, above the size limit, warns and selects the zip in Explorer.
 * CompressFiles runs on a worker thread under a busy-state token. It releases the first file
 * appender's lock, zips the folder, and reopens the log in a finally block. Any exception on this
 * path is logged and shown as an error.
 */
using Common;
using Common.Commands;
using Common.Extensions;
using Common.Helpers;
using EnsureThat;
using log4net.Appender;
using log4net.Repository.Hierarchy;
using Prism.Logging;
using GalveRia.Properties;
using Services.Application;
using Services.Application.Contracts;
using Services.Application.Contracts.MessageService;
using Services.SendEmail.SendFileTo;
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading.Tasks;

namespace GalveRia.Commands
{
    public class EmailAllLogFilesCommand : AsyncRelayCommand
    {
        private readonly ApplicationMenuViewModel _avm;
        private readonly IMessageService _messageService;
        private readonly IBusyService _busyService;
        private readonly ILoggerFacade _logger;

        public EmailAllLogFilesCommand(ApplicationMenuViewModel avm,
            IMessageService messageService,
            IBusyService busyService,
            ILoggerFacade logger)
        {
            Ensure.That(avm, nameof(avm)).IsNotNull();
            Ensure.That(messageService, nameof(messageService)).IsNotNull();
            Ensure.That(busyService, nameof(busyService)).IsNotNull();
            Ensure.That(logger, nameof(logger)).IsNotNull();

            _avm = avm;
            _messageService = messageService;
            _busyService = busyService;
            _logger = logger;

            InitializeAsyncDelegates(DoExecuteAsync);
        }

        private async Task DoExecuteAsync()
        {
            _avm.IsBackstageOpen = false;
            _logger.Info("Email log files.");

            // The busy token is held through the whole path, including the size check and the mail
            // popup or Explorer, and it is disposed even when the catch below handled an
            // exception.
            using (_busyService.GetBusyStateToken("MainBusyState", Resources.EmailAllLogFilesCompressingLogFilesBusyMessage))
            {
                try
                {
                    // Zipping runs on a thread-pool thread so the UI keeps showing the busy
                    // message. Any exception thrown by CompressFiles surfaces at this await and
                    // reaches the catch below.
                    var zippedFolderLocation = await Task.Run(() => CompressFiles());

                    if (CanSendAttachmentInEmail(zippedFolderLocation))
                    {
                        AttachFolderToEmail(zippedFolderLocation);
                    }
                    else
                    {
                        _messageService.ShowWarning(string.Format(Resources.EmailAllLogFilesLimitExceedsMessage, zippedFolderLocation));
                        Process.Start("explorer.exe", $"/select, \"{zippedFolderLocation}\"");
                    }
                }
                catch (Exception ex)
                {
                    _logger.Error(ex.ToString());
                    // The user sees only the message, which for a zip failure is the wrapper text
                    // from CreateZippedFolder; the log gets the full text, including the inner
                    // exception.
                    _messageService.ShowError(ex.Message);
                }
            }
        }

        private static void AttachFolderToEmail(string zippedFolderLocation)
        {
            var mAPI = new MAPI();
            mAPI.AddRecipientTo("support@reportdesk.example");
            mAPI.AddAttachment(zippedFolderLocation);
            mAPI.SendMailPopup(Resources.ApplicationEmailAllLogFilesSubject, Resources.ApplicationEmailAllLogFilesBody);
        }

        private static bool CanSendAttachmentInEmail(string zippedFolderLocation)
        {
            // 20MB limit
            var emailLimit = 20;
            using (var archive = ZipFile.OpenRead(zippedFolderLocation))
            {
                // Compressed entry lengths in bytes are summed, then integer-divided to whole
                // megabytes, so the fraction is dropped: 21,900,000 bytes gives 21386 and then 20,
                // which passes, while 22,020,096 bytes gives exactly 21, which fails.
                var attachmentSize = archive.Entries.Sum(x => x.CompressedLength) / 1024 / 1024;
                return attachmentSize <= emailLimit;
            }
        }

        private static string CompressFiles()
        {
            // Only the root logger's appenders are searched; a repository that is not a Hierarchy,
            // a missing root, or no file appender all end in the same exception.
            if (!(log4net.LogManager.GetRepository() is Hierarchy hierarchy) ||
                hierarchy.Root?.Appenders == null)
            {
                throw new InvalidOperationException("Can't find log files!");
            }

            var logFiles = hierarchy.Root.Appenders.OfType<FileAppender>().ToList();

            if (logFiles.IsEmpty())
            {
                throw new InvalidOperationException("Can't find log files!");
            }

            var logFile = logFiles.First();

            // Lock and file are released so the zip reader can open the live log file; the finally
            // block below must undo both.
            logFile.LockingModel.ReleaseLock();
            logFile.LockingModel.CloseFile();

            var logFolder = Path.GetDirectoryName(logFile.File);
            var tempLocation = Path.GetTempPath();
            // The name carries the current local date and time to the second, in the form "Log
            // Files (yyyy-MM-dd HH-mm-ss).zip".
            var zipFile = $@"Log Files ({DateTime.Now:yyyy-MM-dd} {DateTime.Now:HH-mm-ss}).zip";
            var zippedFolderLocation = Path.Combine(tempLocation, zipFile);

            try
            {
                CreateZippedFolder(logFolder, zippedFolderLocation);
            }
            finally
            {
                // Reopens in append mode and retakes the lock so logging carries on after zipping,
                // whether or not zipping succeeded.
                logFile.LockingModel.OpenFile(logFile.File, true, logFile.Encoding);
                logFile.LockingModel.AcquireLock();
            }

            return zippedFolderLocation;
        }

        private static void CreateZippedFolder(string logFolder, string zippedFolderLocation)
        {
            try
            {
                ZipFile.CreateFromDirectory(logFolder, zippedFolderLocation);
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException($"An error occurred while creating zipped folder.", ex);
            }
        }
    }
}

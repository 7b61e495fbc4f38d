/*
 * Hooks process-wide handlers for unhandled exceptions from the WPF dispatcher, the AppDomain and
 * unobserved tasks, and sends each one to a single shutdown path. That path raises an application
 * closing event, logs the exception, copies the log file under a timestamped name, and shows a
 * crash prompt. It then exits with code -1. A flag lets only the first failure run the path.
 * Printer errors are kept out at the dispatcher filter. Application.Current must exist when an
 * instance is created.
 */
namespace GalveRia
{
    using System;
    using Common.Events;
    using Common.Helpers;
    using log4net;
    using CommonServiceLocator;
    using Prism.Interactivity.InteractionRequest;
    using Common;
    using Services.Application.Contracts;
    using Services.Contracts.Events;
    using System.Drawing.Printing;
    using System.Threading.Tasks;
    using System.Windows;

    public class ApplicationExceptionHandler
    {
        /// <summary>
        /// Set by the first ShutDownGracefullyAsync call; every later call returns at once.
        /// </summary>
        private bool _isShuttingDown;
        private static readonly ILog Log = LogManager.GetLogger(typeof(ApplicationExceptionHandler));


        #region Constructor

        public ApplicationExceptionHandler()
        {
            // Application.Current must already exist, because AttachHandlers dereferences it and
            // its Dispatcher.
            AttachHandlers();
        }
        #endregion Constructor

        #region Methods

        #region Private

        private void AttachHandlers()
        {
            Application.Current.DispatcherUnhandledException += OnDispatcherUnhandledException;
            Application.Current.Dispatcher.UnhandledExceptionFilter += DispatcherUnhandledExceptionFilter;
            AppDomain.CurrentDomain.UnhandledException += OnCurrentDomainUnhandledException;

            // Raised when a faulted task whose exception was never observed is finalized.
            TaskScheduler.UnobservedTaskException += OnUnobservedTaskException;
        }

        private async void OnDispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {            
            // Marking the exception handled stops WPF from ending the app before the async prompt
            // is shown; the process still ends through Environment.Exit.
            e.Handled = true;
            await ShutDownGracefullyAsync(e.Exception);
        }

        private static void DispatcherUnhandledExceptionFilter(object sender, System.Windows.Threading.DispatcherUnhandledExceptionFilterEventArgs e)
        {
            // The filter runs before DispatcherUnhandledException. Setting RequestCatch to false
            // keeps the dispatcher from catching InvalidPrinterException, so the shutdown handler
            // above is not raised for it.
            var invalidPrinterException = e.Exception as InvalidPrinterException;
            
            if (invalidPrinterException != null)
            {
                e.RequestCatch = false;
            }
        }
        
        private async void OnCurrentDomainUnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // The as cast yields null when the thrown object is not an Exception.
            await ShutDownGracefullyAsync(e.ExceptionObject as Exception);
        }

        private async void OnUnobservedTaskException(object sender, UnobservedTaskExceptionEventArgs e)
        {
            Log.ErrorFormat("Unobserved Task Exception:");
            await ShutDownGracefullyAsync(e.Exception);
        }
        
        private async Task ShutDownGracefullyAsync(Exception e)
        {
            if (this._isShuttingDown)
            {
                return;
            }

            // Set before the first await, so a failure raised while the steps below run returns
            // immediately.
            this._isShuttingDown = true;

            // The steps run in order. An exception in any of them is swallowed and skips the steps
            // after it, but the exit below still runs.
            try
            {
                DomainEvents.Raise(new ApplicationClosingEvent());
                LogError(e);
                CopyLogFile();
                await ShowAppicationCrashPromptAsync();
            }
            catch (Exception)
            {
            }

            // Reached after the prompt closes or after any step fails.
            ShutDownImmediately();
        }

        private static void ShutDownImmediately()
        {
            Environment.Exit(-1);
        }

        private static void CopyLogFile()
        {
            var logFilePath = LogHelper.TryGetLogFileLocation();

            if (!System.IO.File.Exists(logFilePath))
            {
                return;
            }

            var directory = System.IO.Path.GetDirectoryName(logFilePath);
            // Produces a name of the form "Log (yyyy-MM-dd HH-mm-ss).txt", placed in the same
            // folder as the current log.
            var newFileName = "Log (" + DateTime.Now.ToString("yyyy-MM-dd") + " " + DateTime.Now.ToString("HH-mm-ss") + ").txt";
            var oldLogFilePath = System.IO.Path.GetFullPath(logFilePath);

            var newLogFilePath = directory + "\\" + newFileName;

            System.IO.File.Copy(oldLogFilePath, newLogFilePath);
        }

        private static void LogError(Exception ex)
        {
            // The first placeholder takes the exception's full ToString text, so the message and
            // stack appear again inside it.
            Log.ErrorFormat("Exception : {0}\nMessage : {1}\nStackTrace : {2}", ex, ex.Message, ex.StackTrace);            
        }

        private static async Task ShowAppicationCrashPromptAsync()
        {
            Log.InfoFormat("Show 'Application Crash Prompt' Dialog");

            // On the UI thread the prism dialog is used; from any other thread a MessageBox is
            // shown from the calling thread instead.
            if (Application.Current.Dispatcher.CheckAccess())
            {
                await ShowAppicationCrashDialogAsync();
            }
            else
            {
                NotifyAboutCrashWithMessageBox();                
            }
        }

        private static Task ShowAppicationCrashDialogAsync()
        {
            try
            {
                var interactionDialogService = ServiceLocator.Current.GetInstance<IInteractionDialogService>();

                var dialog = interactionDialogService.GetInteractionRequest<InteractionRequest<Notification>>("ApplicationCrashPromptDialog");

                // Completed by the dialog's callback, so the awaiting shutdown waits until the
                // user closes the prompt.
                var tcs = new TaskCompletionSource<int>();

                dialog.Raise(
                    new Notification
                    {
                        Title = Properties.Resources.ApplicationCrashPromptDialogTitle,
                        Content = ServiceLocator.Current.GetInstance<ApplicationCrashPrompt.ApplicationCrashPromptViewModel>()
                    },
                    _ =>
                    {
                        tcs.SetResult(0);
                    });

                return tcs.Task;
            }
            catch
            {
                // A failure to resolve the services or raise the dialog falls back to the message
                // box and returns an already completed task.
                NotifyAboutCrashWithMessageBox();

                return Task.FromResult(0);
            }
        }

        private static void NotifyAboutCrashWithMessageBox()
        {
            MessageBox.Show(
                Properties.Resources.ApplicationCrashShortNotificationText,
                Properties.Resources.ApplicationCrashPromptDialogTitle,
                MessageBoxButton.OK,
                MessageBoxImage.Hand);
        }

        #endregion Private

        #endregion Methods
    }
}

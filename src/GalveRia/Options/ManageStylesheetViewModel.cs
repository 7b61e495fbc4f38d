/*
 * Lets the user load an XML style sheet into the current document, or export the current
 * document's style sheet to an XML file. Each command asks the path service for a path and stops
 * silently when the path is blank. Otherwise it calls the styles service on the document held by
 * the current-document service. Style-sheet load errors and IO errors become a warning shown to
 * the user plus a logged exception entry; other exceptions leave the command methods. Loading is
 * disabled while the current document is linked to a template, unless the app settings turn on
 * testing mode.
 */
using System;
using System.IO;
using System.Windows.Input;
using System.Windows.Shell;
using Common;
using Common.Commands;
using Common.Properties;
using EnsureThat;
using log4net;
using Unity;
using Prism;
using Prism.Logging;
using Services.Application.Contracts;
using Services.Application.Contracts.MessageService;
using Services.Contracts.CurrentDocument;
using Services.Presentation.Contracts;
using Services.Presentation.Contracts.Exceptions;
using Properties = GalveRia.Properties;

namespace GalveRia.Options
{
    /// <summary>
    ///     <para>
    ///         View model for the manage style sheet view. Loads and exports style sheets.
    ///     </para>
    /// </summary>
    internal sealed class ManageStylesheetViewModel : IManageStylesheetViewModel
    {
        /// <summary>
        /// File name offered by the save dialog when exporting, passed together with the XML
        /// filter.
        /// </summary>
        private const string StylesheetDefaultSaveName = "stylesheet";

        /// <summary>
        ///     <para>
        ///         Initialises a new instance of the
        ///         <see cref="ManageStylesheetViewModel"/> class with the provided
        ///         instances of <see cref="IPathSelectionService"/>
        ///         and <see cref="IDocumentStylesService"/>.
        ///     </para>
        /// </summary>
        /// <param name="pathSelectionService">
        ///     <para>
        ///         The <see cref="IPathSelectionService"/> to
        ///         be used to open and save the style sheets.
        ///     </para>
        /// </param>
        /// <param name="documentStylesService">
        ///     <para>
        ///         The <see cref="IDocumentStylesService"/> to
        ///         be used to load and export the style sheets.
        ///     </para>
        /// </param>
        /// <exception cref="ArgumentNullException">
        ///     <para>
        ///         Thrown if <paramref name="pathSelectionService"/>
        ///         is <see langword="null"/>
        ///         or
        ///         Thrown if <paramref name="documentStylesService"/>
        ///         is <see langword="null"/>.
        ///     </para>
        /// </exception>
        public ManageStylesheetViewModel(
            IPathSelectionService pathSelectionService,
            IDocumentStylesService documentStylesService,
            ICurrentDocumentService currentDocumentService,
            IMessageService messageService,
            ILoggerFacade logger,
            IDocumentEditorState documentEditorState)
        {
            // Every dependency is checked before any field is assigned, so a null argument stops
            // construction before the instance holds partial state.
            Ensure.That(pathSelectionService, "pathSelectionService").IsNotNull();
            Ensure.That(documentStylesService, "documentStylesService").IsNotNull();
            Ensure.That(currentDocumentService, "currentDocumentService").IsNotNull();
            Ensure.That(messageService, "messageService").IsNotNull();
            Ensure.That(logger, "logger").IsNotNull();
            Ensure.That(documentEditorState, "documentEditorState").IsNotNull();

            _pathSelectionService = pathSelectionService;
            _documentStylesService = documentStylesService;
            _currentDocumentService = currentDocumentService;
            _messageService = messageService;
            _logger = logger;
            _documentEditorState = documentEditorState;

            // Export is given no can-execute predicate, while load is gated by CanLoadStyleSheet.
            ExportStylesheetCommand = new AsyncRelayCommand(DoExportStylesheet);
            LoadStylesheetCommand = new AsyncRelayCommand(DoLoadStylesheet, CanLoadStyleSheet);
        }

        /// <summary>
        ///     Gets the <see cref="ICommand"/> to export the style sheets.
        /// </summary>
        public ICommand ExportStylesheetCommand
        {
            get;
        }

        /// <summary>
        ///     Gets the <see cref="ICommand"/> to load the style sheets.
        /// </summary>
        public ICommand LoadStylesheetCommand
        {
            get;
        }

        #region Command Functionality

        private bool CanLoadStyleSheet()
        {
            // Example: linked to a template with testing mode off gives false; an unlinked
            // document, or testing mode on, gives true.
            return !_documentEditorState.IsCurrentDocumentLinkedToTemplate
                   || CustomAppSettingsSectionBase<MainAppSettings>.Current.TestingMode;
        }

        private void DoLoadStylesheet()
        {
            string path = _pathSelectionService.TryGetOpenPath(PathFilter.Xml);

            // A null, empty or whitespace path counts as no selection, so neither the document nor
            // the log is touched.
            if (string.IsNullOrWhiteSpace(path))
            {
                return;
            }

            try
            {
                // Indentation from the saved user settings is applied to the same document after
                // the style sheet loads; if the load throws, this step is skipped.
                _documentStylesService.LoadStylesheet(path, _currentDocumentService.CurrentDocument);
                _documentStylesService.UpdateIndentation(Settings.Default.Indentation,
                                                         _currentDocumentService.CurrentDocument);
            }
            catch (StylesheetLoadException e)
            {
                // Each failure kind gets its own resource message for the user, while the
                // exception details go only to the log.
                NotifyUserAboutError(Properties.Resources.StylesheetLoadError);
                LogError("Style sheet failed to load", e);
            }
            catch (IOException e)
            {
                NotifyUserAboutError(Properties.Resources.StylesheetLoadIOError);
                LogError("IOException during style sheet load", e);
            }
        }

        private void DoExportStylesheet()
        {
            // Uses the same blank-path early return as loading, with a suggested default name for
            // the save dialog.
            string path = _pathSelectionService.TryGetSavePath(StylesheetDefaultSaveName, PathFilter.Xml);

            if (string.IsNullOrWhiteSpace(path))
            {
                return;
            }

            try
            {
                // Only IOException is caught here; any other exception from the export leaves this
                // method.
                _documentStylesService.ExportStylesheet(_currentDocumentService.CurrentDocument, path);
            }
            catch (IOException e)
            {
                NotifyUserAboutError(Properties.Resources.StylesheetExportIOError);
                LogError("IOException during style sheet export", e);
            }
        }

        private void NotifyUserAboutError(string errorText)
        {
            // Errors are reported as warnings, not as errors.
            _messageService.ShowWarning(errorText);
        }

        private void LogError(string description, Exception e)
        {
            // Example: "IOException during style sheet export" becomes "IOException during style
            // sheet export." then a new line, "Exception : " and the exception's ToString text,
            // which includes its stack trace.
            string message = $"{description}.\n" +
                             $"Exception : {e}";

            // Every handled failure is logged under Category.Exception with Priority.None,
            // whichever operation raised it.
            _logger.Log(message, Category.Exception, Priority.None);
        }

        #endregion

        #region Private Data

        /// <summary>
        /// Assigned once in the constructor after the null checks, and read by the command methods.
        /// </summary>
        private readonly IPathSelectionService _pathSelectionService;
        private readonly IDocumentStylesService _documentStylesService;
        private readonly ICurrentDocumentService _currentDocumentService;
        private readonly IMessageService _messageService;
        private readonly ILoggerFacade _logger;
        private readonly IDocumentEditorState _documentEditorState;

        #endregion
    }
}

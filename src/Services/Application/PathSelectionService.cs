/*
 * Shows folder, save and open dialogs through the injected context and returns the path the user
 * chose. Overloads that take PathFilter flags turn them into dialog filter strings with the file
 * filter service, then fall through to the string-filter overloads, which build and show the
 * dialogs. Before a save dialog opens, characters not allowed in a file name are replaced with
 * '_'. An open dialog checks the chosen file against the extensions in its filter and warns
 * through the message service on a mismatch. On cancel, the folder and open methods give null and
 * the save methods give an empty string.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using EnsureThat;
using Common;
using Common.Collections;
using Common.Extensions;
using Services.Application.Contracts;
using Services.Application.Contracts.MessageService;
using Services.Application.Properties;

namespace Services.Application
{
    internal sealed class PathSelectionService : IPathSelectionService
    {
        /// <summary>
        /// Matches any single character not allowed in a file name; each is replaced with '_'.
        /// </summary>
        private static readonly Regex InvalidFileNameCharsRegex = new Regex($"[{Path.GetInvalidFileNameChars().ConvertToString().Into(Regex.Escape)}]", RegexOptions.Compiled);
        /// <summary>
        /// Captures each extension after "|*" or ";*", up to the next '|', ';' or end:
        /// "Excel|*.xls;*.xlsx" gives ".xls" and ".xlsx".
        /// </summary>
        private static readonly Regex ExtensionRegex = new Regex(@"(?<=(\||;)\*).*?(?=$|\||;)");

        private readonly IContext _context;
        private readonly IFileFilterService _fileFilterService;
        private readonly IMessageService _messageService;

        public PathSelectionService(IContext context, IFileFilterService fileFilterService, IMessageService messageService)
        {
            Ensure.That(context, nameof(context)).IsNotNull();
            Ensure.That(fileFilterService, nameof(fileFilterService)).IsNotNull();
            Ensure.That(messageService, nameof(messageService)).IsNotNull();

            _context = context;
            _fileFilterService = fileFilterService;
            _messageService = messageService;
        }

        public bool TrySelectFolder(out string path, string defaultPath = "")
        {
            // An empty default path is allowed; only null is rejected.
            Ensure.That(defaultPath, nameof(defaultPath)).IsNotNull();

            string selectedPath = null;

            // Dialogs are shown through _context, so the values are captured in locals and read
            // afterwards.
            _context.Invoke(() =>
            {
                var dialog = new FolderBrowserDialog { SelectedPath = defaultPath };
                if (dialog.ShowDialog() != DialogResult.OK)
                {
                    return;
                }

                selectedPath = dialog.SelectedPath;
            });

            path = selectedPath;

            // Returns false and a null path when the user cancels.
            return path != null;
        }

        public string TryGetSavePath(string fileName)
        {
            // Offers report, template and all-files filters. The order of the pairs in the dialog
            // follows the order EnumHelper.GetFlags yields the flags.
            return TryGetSavePath(fileName, PathFilter.ReportFile | PathFilter.TemplateFile | PathFilter.AllFiles);
        }

        public string TryGetSavePath(string fileName, PathFilter filter)
        {
            return TryGetSavePath(fileName, _fileFilterService.GetFilter(filter));
        }

        public string TryGetSavePath(string fileName, string initialFolder, PathFilter filter)
        {
            return TryGetSavePath(fileName, initialFolder, _fileFilterService.GetFilter(filter));
        }

        public string TryGetSavePath(string fileName, string initialFolder, PathFilter topFilter, PathFilter allFilters)
        {
            return TryGetSavePath(fileName, initialFolder, _fileFilterService.GetFilter(topFilter, allFilters));
        }

        public string TryGetSavePath(string fileName, string filter)
        {
            // No initial folder is passed on to the dialog.
            return TryGetSavePath(fileName, null, filter);
        }

        public string TryGetSavePath(string fileName, string initialFolder, string filter)
        {
            // The dialog is built before the Invoke call and only shown inside it. AddExtension
            // appends the selected filter's extension when the typed name has none. For example,
            // the name "Q1/Q2:Report" is offered as "Q1_Q2_Report".
            var saveDialog = new SaveFileDialog
            {
                ValidateNames = true,
                Filter = filter,
                FileName = fileName.Into(RemoveInvalidFileNameChars),
                InitialDirectory = initialFolder,
                AddExtension = true
            };

            string savePath = string.Empty;

            _context.Invoke(() =>
            {
                if (saveDialog.ShowDialog() != DialogResult.OK)
                {
                    return;
                }

                savePath = saveDialog.FileName;
            });

            // Returns an empty string, not null, when the user cancels.
            return savePath;
        }

        public string TryGetOpenPath(string initialFolder)
        {
            // Besides the current report and template files, legacy .rad and .rat files can be
            // opened too.
            var filter = PathFilter.ReportFile | PathFilter.TemplateFile | PathFilter.OldReportFile | PathFilter.OldTemplateFile;
            return TryGetOpenPath(initialFolder, _fileFilterService.GetFilter(filter));
        }

        public string TryGetOpenPath(PathFilter filter)
        {
            // Passes a null initial folder and converts the flags through the (string, PathFilter)
            // overload.
            return TryGetOpenPath(null, filter);
        }

        public string TryGetOpenPath(string initialFolder, PathFilter filter)
        {
            return TryGetOpenPath(initialFolder, _fileFilterService.GetFilter(filter));
        }

        public string TryGetOpenPath(string initialFolder, string filter)
        {
            var openFileDialog = new OpenFileDialog
            {
                CheckFileExists = true,
                Filter = filter,
                InitialDirectory = initialFolder,
            };

            // Stays null when the user cancels.
            string selectedPath = null;

            _context.Invoke(() =>
            {
                // Extensions are taken only from the pattern parts of the filter, not from the
                // descriptions. "Report (*.rapd)|*.rapd|All (*.*)|*.*" gives ".rapd" and ".*",
                // because a '*' inside the description follows " (" rather than '|' or ';'.
                var expectedExtensions = string.IsNullOrEmpty(filter)
                    ? CollectionEx.Empty<string>()
                    : ExtensionRegex.Matches(filter).ToEnumerable().ToList();

                // Reopens the dialog until the user picks a matching file or cancels; each
                // mismatch shows a warning.
                while (openFileDialog.ShowDialog() == DialogResult.OK)
                {
                    // EndsWith ignores case here. With an empty filter nothing matches, so no
                    // file can be accepted. A "*.*" filter yields the extension ".*", which
                    // accepts any file.
                    if (expectedExtensions.Any(e => e == ".*" || openFileDialog.FileName.EndsWith(e, StringComparison.OrdinalIgnoreCase)))
                    {
                        selectedPath = openFileDialog.FileName;
                        return;
                    }

                    // The warning lists every expected extension, for example ".xls, .xlsx,
                    // .xlsm", and then the loop shows the same dialog again.
                    var extensionsString = string.Join(", ", expectedExtensions);
                    _messageService.ShowWarning(string.Format(Resources.UnexpectedFileExtensionMessage, extensionsString));
                }
            });

            return selectedPath;
        }

        private static string RemoveInvalidFileNameChars(string fileName)
        {
            // Each invalid character is replaced on its own, so a run of three invalid characters
            // becomes "___".
            return InvalidFileNameCharsRegex.Replace(fileName, "_");
        }
    }
}

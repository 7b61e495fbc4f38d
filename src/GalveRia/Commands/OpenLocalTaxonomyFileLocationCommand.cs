/*
 * Reuses the log-folder command's base to open a "Taxonomies" subfolder of the log folder,
 * creating it first if needed, and supplies its own clipboard message text.
 */
using GalveRia.Commands.Contracts;
using GalveRia.Properties;
using Services.Application.Contracts.MessageService;
using Services.Presentation.Contracts;
using System.IO;

namespace GalveRia.Commands
{
    /// <seealso cref="GalveRia.Commands.OpenLogFileLocationCommand" />
    /// <seealso cref="GalveRia.Commands.IOpenLocalTaxonomyFileLocationCommand" />
    internal sealed class OpenLocalTaxonomyFileLocationCommand : OpenLogFileLocationCommand, IOpenLocalTaxonomyFileLocationCommand
    {
        public OpenLocalTaxonomyFileLocationCommand(IMessageService messageService)
            : base(messageService)
        {
            // Registers DoOpenTaxonomiesLocation as this command's action.
            InitializeDelegates(DoOpenTaxonomiesLocation);
        }

        /// <summary>
        /// Opens the local taxonomies folder, creating it if it does not exist.
        /// </summary>
        public void DoOpenTaxonomiesLocation()
        {
            var path = TryGetLogFolderPath();
            // With no log folder path, an error is shown and nothing is created.
            if (string.IsNullOrWhiteSpace(path))
            {
                MessageService.ShowError(Resources.TaxonomiesFolderNotFoundErrorMessage);
                return;
            }
            // For a log folder "Logs" the target is "Logs\Taxonomies" on Windows.
            var taxonomyFolderpath = Path.Combine(path, "Taxonomies");

            if (!Directory.Exists(taxonomyFolderpath))
            {
                Directory.CreateDirectory(taxonomyFolderpath);
            }

            GoToFolder(taxonomyFolderpath);
        }

        /// <summary>
        /// Text that the base shows when it copies a folder path to the clipboard, worded here for
        /// taxonomies.
        /// </summary>
        protected override string FolderPathCopiedToClipboardMessage => Resources.TaxonomiesPathCopiedToClipboardMessage;
    }
}

/*
 * Accepts a drag-and-drop onto the window only when the first dropped path ends in .rapd or .rapt,
 * in any letter case, and then opens that file through the open-file service while the main busy
 * indicator is shown. The can-execute check and the execution each read the file list from the
 * data object on their own. The execution takes the first path without checking the extension
 * again, so it relies on the check having passed.
 */
using GalveRia.Commands.Contracts;
using EnsureThat;
using DocumentManagement.Contracts;
using Services.Application.Contracts;
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace GalveRia.Commands
{
    internal sealed class DropRAFileCommand : Common.Commands.AsyncRelayCommand<object>, IDropRAFileCommand
    {
        public DropRAFileCommand(IBusyService busyService, IOpenFileService openFileService)
        {
            Ensure.That(busyService).IsNotNull();
            Ensure.That(openFileService).IsNotNull();

            _busyService = busyService;
            _openFileService = openFileService;

            // Registers the drop handler with its availability check, so the command is enabled
            // only for drops that IsDropEnabled accepts.
            InitializeAsyncDelegates(DoDropRAFileAsync, CanDropRAFile);
        }

        private async Task DoDropRAFileAsync(object parameter)
        {
            var data = (IDataObject)parameter;
            var fileName = (string[])data.GetData(DataFormats.FileDrop, true);
            var path = fileName?.First();

            // The busy token is disposed after the awaited open finishes, whether it succeeds or
            // throws.
            using (_busyService.GetBusyStateToken("MainBusyState"))
            {
                await _openFileService.OpenFileAsync(path);
            }
        }

        private bool CanDropRAFile(object parameter)
        {
            var data = (IDataObject)parameter;
            // A null parameter gives false here instead of failing on the cast result.
            return data != null && IsDropEnabled(data);
        }

        private static bool IsDropEnabled(IDataObject dataObject)
        {
            if (!dataObject.GetDataPresent(DataFormats.FileDrop, true))
            {
                return false;
            }

            var fileNames = (string[])dataObject.GetData(DataFormats.FileDrop, true);
            // Only the first dropped file decides: dropping "a.txt" together with "b.rapd", in
            // that order, is rejected.
            var fileName = fileNames?.FirstOrDefault();
            if (fileName == null)
            {
                return false;
            }

            // GetExtension keeps the leading dot, so "Report.RAPD" gives ".RAPD", which matches
            // ".rapd" under the case-insensitive comparison below.
            var extension = Path.GetExtension(fileName);
            if (string.IsNullOrWhiteSpace(extension))
            {
                return false;
            }

            return
                extension.Equals(".rapd", StringComparison.OrdinalIgnoreCase) ||
                extension.Equals(".rapt", StringComparison.OrdinalIgnoreCase);
        }

        private readonly IBusyService _busyService;
        private readonly IOpenFileService _openFileService;
    }
}

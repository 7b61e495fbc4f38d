/*
 * View model for the print preview. It holds the RadDocument shown in the preview, exposes Print,
 * Export to PDF and Close commands, and raises RequestClose for whatever hosts it. Print and
 * export need a current document and a granted Full license, and export also excludes DPM
 * documents. Export closes the preview, asks for a save path based on DocumentTitle and writes the
 * current document's content through PdfExporter.
 */
using System;
using System.Windows.Input;
using Common.Commands;
using Common.ViewModelInfrastructure;
using Data;
using Data.Interfaces;
using EnsureThat;
using Kent.Boogaart.HelperTrinity.Extensions;
using Services.Application.Contracts;
using Services.Contracts.CurrentDocument;
using Services.Export.Properties;
using Services.Interfaces;
using Telerik.Windows.Documents.Model;

namespace Services.Export.PrintPreview
{
    internal class PrintPreviewViewModel : ViewModel
    {
        private readonly DocumentExporters.PdfExporter _pdfExporter;
        private readonly ICurrentDocumentService _currentDocumentService;
        private readonly ILicensingService _licensingService;
        private readonly IPathSelectionService _pathSelectionService;
        private RadDocument _reportDocument;
        private bool _isWorking;
        private IPrintPreview _view;

        public PrintPreviewViewModel(DocumentExporters.PdfExporter pdfExporter, ICurrentDocumentService currentDocumentService,
            ILicensingService licensingService, IPathSelectionService pathSelectionService)
        {
            Ensure.That(pdfExporter, nameof(pdfExporter)).IsNotNull();
            Ensure.That(currentDocumentService, nameof(currentDocumentService)).IsNotNull();
            Ensure.That(licensingService, nameof(licensingService)).IsNotNull();
            Ensure.That(pathSelectionService, nameof(pathSelectionService)).IsNotNull();

            _pdfExporter = pdfExporter;
            _currentDocumentService = currentDocumentService;
            _licensingService = licensingService;
            _pathSelectionService = pathSelectionService;

            InitializeCommands();
        }

        private void InitializeCommands()
        {
            // Print and export each get a CanX predicate; Close is created without one.
            PrintCommand = new AsyncRelayCommand(DoPrint, CanPrint);
            ExportToPdfCommand = new AsyncRelayCommand(DoExportToPdf, CanExportToPdf);
            CloseCommand = new AsyncRelayCommand(DoClose);
        }

        public ICommand PrintCommand { get; private set; }
        public ICommand ExportToPdfCommand { get; private set; }
        public ICommand CloseCommand { get; private set; }

        public RadDocument ReportDocument
        {
            get { return _reportDocument; }
            set
            {
                _reportDocument = value;
                OnPropertyChanged("ReportDocument");
            }
        }

        public string DocumentTitle { get; set; }

        public bool IsWorking
        {
            get { return _isWorking; }
            set
            {
                _isWorking = value;
                OnPropertyChanged("IsWorking");
            }
        }

        public IPrintPreview View
        {
            get { return _view; }
            set
            {
                _view = value;
                // ShowOrHideComments is copied into the editor only when View is assigned, so
                // later changes to it do not reach the editor.
                _view.Editor.ShowComments = ShowOrHideComments;
            }
        }

        public bool ShowOrHideComments { get; set; }

        private bool CanPrint()
        {
            return IsDocumentOpenedAndLicenseValid();
        }

        public void DoPrint()
        {
            // Runs the editor's own print command with the "Native" argument.
            View.Editor.Commands.PrintCommand.Execute("Native");
        }

        private void DoExportToPdf()
        {
            // RequestClose is raised before the save dialog appears, so the preview is asked to
            // close even if the user then cancels.
            OnRequestClose();

            var path = GetExportPath();
            // An empty path, from a blank title or a cancelled dialog, skips the export.
            if (!string.IsNullOrEmpty(path))
            {
                // The public PdfExporter overload is called directly, so the suppression step in
                // PrepareDocument does not run on this path.
                _pdfExporter.ExportDocument(_currentDocumentService.CurrentDocument.DocumentSegments.GetSingleSegmentContentNew(), path);
            }
        }

        private bool CanExportToPdf()
        {
            // Because of the && short-circuit, IsDPMDocument is never read when no document is
            // open.
            return IsDocumentOpenedAndLicenseValid() && !_currentDocumentService.CurrentDocument.IsDPMDocument;
        }

        private void DoClose()
        {
            OnRequestClose();
        }

        private bool IsDocumentOpenedAndLicenseValid()
        {
            return _currentDocumentService.CurrentDocument != null && _licensingService.CheckAccess(LicenseType.Full);
        }

        private string GetExportPath()
        {
            var filename = DocumentTitle;
            // A null or whitespace title returns an empty path without showing a dialog. Otherwise
            // the title is passed as the suggested file name, together with the PDF filter
            // resource.
            return string.IsNullOrWhiteSpace(filename) ? string.Empty : _pathSelectionService.TryGetSavePath(filename, Resources.ExportToPdfCommandSaveDialogFilter);
        }

        public event EventHandler<EventArgs> RequestClose;

        private void OnRequestClose()
        {
            RequestClose.Raise(this, EventArgs.Empty);
        }
    }
}

/*
 * Shows a modal print preview for a RadDocument. The constructor stores a context and a factory
 * for preview dialogs. Each call to ShowPrintPreviewDialog hands its work to the context's Invoke.
 * Inside that delegate a new dialog is built, its view model is filled from the arguments, it is
 * owned by the application's main window, and it is shown as a dialog.
 */
using System;
using System.Windows;
using Common;
using EnsureThat;
using Services.Contracts;
using Services.Export.PrintPreview;
using Telerik.Windows.Documents.Model;
using IPrintPreviewService = Services.Export.Contracts.IPrintPreviewService;

namespace Services.Export
{
    internal sealed class PrintPreviewService : IPrintPreviewService
    {
        private readonly IContext _context;
        private readonly Func<PrintPreviewDialog> _printPreviewDialogFactory;

        public PrintPreviewService(IContext context, Func<PrintPreviewDialog> printPreviewDialogFactory)
        {
            Ensure.That(context, "context").IsNotNull();
            Ensure.That(printPreviewDialogFactory, "printPreviewDialogFactory").IsNotNull();

            _context = context;
            _printPreviewDialogFactory = printPreviewDialogFactory;
        }

        #region Public Methods

        public void ShowPrintPreviewDialog(RadDocument document, string documentTitle, bool showBookmarks, bool showOrHideComments)
        {
            _context.Invoke(() =>
            {
                // A new dialog comes from the factory on every call, so no view model state
                // carries over between previews.
                var printPreviewDialog = _printPreviewDialogFactory();
                printPreviewDialog.PrintPreviewViewModel.ReportDocument = document;
                printPreviewDialog.PrintPreviewViewModel.DocumentTitle = documentTitle;
                // This reads the document back through the view model, so it relies on the
                // ReportDocument assignment above having run first.
                printPreviewDialog.PrintPreviewViewModel.ReportDocument.ShowBookmarks = showBookmarks;
                printPreviewDialog.PrintPreviewViewModel.ShowOrHideComments = showOrHideComments;
                printPreviewDialog.Owner = System.Windows.Application.Current.MainWindow;
                printPreviewDialog.ShowDialog();
            });
        }
        #endregion
    }
}

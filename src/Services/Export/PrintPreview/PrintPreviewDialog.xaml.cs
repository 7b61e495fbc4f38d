/*
 * A WPF window that shows a print-preview view model held in a dependency property, and closes
 * itself when that model raises RequestClose, after asking the current document editor to redraw.
 */
using System;
using System.Windows;
using EnsureThat;
using Services.Contracts.CurrentDocument;

namespace Services.Export.PrintPreview
{
    internal partial class PrintPreviewDialog : Window
    {
        public static readonly DependencyProperty PrintPreviewViewModelProperty =
            DependencyProperty.Register("PrintPreviewViewModel", typeof(PrintPreviewViewModel), typeof(PrintPreviewDialog));

        private readonly ICurrentDocumentEditorService _currentDocumentEditorService;

        /// <summary>
        /// Only builds the XAML content. The view model and editor service stay unset, so no
        /// RequestClose handler is attached through this constructor.
        /// </summary>
        public PrintPreviewDialog()
        {
            InitializeComponent();
        }

        public PrintPreviewDialog(PrintPreviewViewModel printPreviewViewModel, ICurrentDocumentEditorService currentDocumentEditorService)
            : this()
        {
            Ensure.That(printPreviewViewModel, nameof(printPreviewViewModel)).IsNotNull();
            Ensure.That(currentDocumentEditorService, nameof(currentDocumentEditorService)).IsNotNull();

            PrintPreviewViewModel = printPreviewViewModel;
            _currentDocumentEditorService = currentDocumentEditorService;

            // Must run after PrintPreviewViewModel is assigned, because the handler is attached to
            // the instance the property holds at this moment; assigning another model later does
            // not move the subscription.
            AttachHandlers();
        }

        public PrintPreviewViewModel PrintPreviewViewModel
        {
            get { return (PrintPreviewViewModel)GetValue(PrintPreviewViewModelProperty); }
            set { SetValue(PrintPreviewViewModelProperty, value); }
        }

        private void AttachHandlers()
        {
            // WeakEventManager subscribes by event name, so the view model's event does not hold a
            // strong reference to this window.
            WeakEventManager<PrintPreviewViewModel, EventArgs>.AddHandler(
                PrintPreviewViewModel,
                "RequestClose",
                PrintPreviewViewModel_RequestClose);
        }

        private void PrintPreviewViewModel_RequestClose(object sender, EventArgs e)
        {
            _currentDocumentEditorService.InvalidateVisual();
            Close();
        }
    }
}

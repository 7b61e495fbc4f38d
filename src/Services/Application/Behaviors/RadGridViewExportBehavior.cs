/*
 * Adds export to a Telerik RadGridView. When a RadGridViewExportEvent is published through the
 * Prism event aggregator for this behavior's ExportSource, and the grid is loaded, it asks the
 * user for a file, opens it and writes the grid in the requested format. The handler is subscribed
 * on attach and unsubscribed on detach. A busy-state token is taken at the start of each request
 * and is released when the dialog is cancelled, when the file cannot be opened, or by the export
 * itself once it ends. HTML, CSV, ExcelML and Xls use the grid's asynchronous export, while Xlsx
 * and PDF run synchronously and close the stream themselves.
 */
using Common;
using Common.Events;
using Common.Extensions;
using Services.Application.Contracts;
using Services.Application.Contracts.MessageService;
using System;
using System.ComponentModel;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;
using System.Windows.Interactivity;
using Common.Enums;
using Common.Helpers;
using CommonServiceLocator;
using Microsoft.Win32;
using Prism.Events;
using Prism.Logging;
using Services.Application.Properties;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using Telerik.Windows.Documents.FormatProviders.Pdf;
using Telerik.Windows.Documents.Model;
using EnsureThat;
using System.Windows.Media;
using ExportFormat = Common.Enums.ExportFormat;
using TelerikExportFormat = Telerik.Windows.Controls.ExportFormat;

namespace Services.Application.Behaviors
{
    public sealed class RadGridViewExportBehavior : Behavior<RadGridView>
    {
        /// <summary>
        /// Bound value that picks which export requests this instance answers; the event filter
        /// compares it with the request's ExportSource by equality.
        /// </summary>
        public static readonly DependencyProperty ExportSourceProperty = DependencyProperty.Register(
            "ExportSource",
            typeof(GridViewExportSource),
            typeof(RadGridViewExportBehavior));

        private readonly IEventAggregator _eventAggregator;
        private readonly IMessageService _messageService;
        private readonly IBusyService _busyService;
        private readonly ILoggerFacade _logger;

        /// <summary>
        /// Services come from the global ServiceLocator because the behavior has only a
        /// parameterless constructor; each must resolve to non-null or construction fails.
        /// </summary>
        public RadGridViewExportBehavior()
        {
            _eventAggregator = ServiceLocator.Current.GetInstance<IEventAggregator>();
            _messageService = ServiceLocator.Current.GetInstance<IMessageService>();
            _busyService = ServiceLocator.Current.GetInstance<IBusyService>();
            _logger = ServiceLocator.Current.GetInstance<ILoggerFacade>();
            
            Ensure.That(_eventAggregator, nameof(_eventAggregator)).IsNotNull();
            Ensure.That(_messageService, nameof(_messageService)).IsNotNull();
            Ensure.That(_busyService, nameof(_busyService)).IsNotNull();
            Ensure.That(_logger, nameof(_logger)).IsNotNull();
        }

        public GridViewExportSource ExportSource
        {
            get => (GridViewExportSource)GetValue(ExportSourceProperty);
            set => SetValue(ExportSourceProperty, value);
        }

        protected override void OnAttached()
        {
            AttachHandlers();
        }

        protected override void OnDetaching()
        {
            DetachHandlers();
        }

        private void AttachHandlers()
        {
            // Subscribes on the publisher's thread with keepSubscriberReferenceAlive false, so the
            // aggregator holds only a weak reference to the behavior; the filter is checked before
            // the handler runs.
            _eventAggregator
                .GetEvent<RadGridViewExportEvent>()
                .Subscribe(OnRadGridViewExportRequested, ThreadOption.PublisherThread, false, RadGridViewExportEventFilter);
        }

        /// <summary>
        /// Only requests for this ExportSource reach the handler, and only while the grid is
        /// loaded, so other behavior instances listening to the same event do not export too.
        /// </summary>
        private bool RadGridViewExportEventFilter(RadGridViewExportEventArgs eventArgs)
        {
            return eventArgs.ExportSource == ExportSource
                   && AssociatedObject.IsLoaded;
        }

        private void DetachHandlers()
        {
            _eventAggregator
                .GetEvent<RadGridViewExportEvent>()
                .Unsubscribe(OnRadGridViewExportRequested);
        }

        private void OnRadGridViewExportRequested(RadGridViewExportEventArgs eventArgs)
        {
            // The token is taken before the dialog opens, so each exit path below must release it
            // exactly once.
            var mainBusyService = _busyService.GetBusyStateToken("MainBusyState");

            var saveFileDialog = GetSaveFileDialog(eventArgs);
            var showDialog = saveFileDialog.ShowDialog();
            // ShowDialog returns false or null when the dialog is cancelled or closed; both cases
            // end here with the token released.
            if (showDialog != true)
            {
                mainBusyService.Dispose();
                return;
            }

            var exportStarted = false;
            try
            {
                // FileMode.Create truncates an existing file; opening throws IOException or
                // UnauthorizedAccessException, for instance when another process holds the file,
                // and the catch below handles that.
                var output = new FileStream(saveFileDialog.FileName, FileMode.Create, FileAccess.ReadWrite);
                // From here on, disposing the token is left to Export's paths, so the catch must
                // not dispose it again.
                exportStarted = true;
                Export(output, eventArgs.ExportFormat, mainBusyService);
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
            {
                // The token is still undisposed here only when opening the stream failed.
                if (!exportStarted)
                {
                    mainBusyService.Dispose();
                }

                _logger.Error($"An exception during exporting : {ex}");
                var errorMessage = string.Format(Resources.RadGridViewExportBehaviorCannotOverwriteFileErrorMessage, saveFileDialog.FileName);
                // The low 16 bits of the HRESULT carry the underlying error code; when they equal
                // 32 the localized message naming the file is shown, otherwise the exception's own
                // message. For example, 0x80070020 & 0xFFFF = 0x20 = 32.
                var hResult = Marshal.GetHRForException(ex);
                _messageService.ShowError((hResult & 0xFFFF) == 32 ? errorMessage : ex.Message);
            }
        }

        /// <summary>
        /// For Extension "csv" and Description "CSV files" this gives DefaultExt "*.csv" and the
        /// single-entry Filter "CSV files|*.csv".
        /// </summary>
        private static SaveFileDialog GetSaveFileDialog(RadGridViewExportEventArgs eventArgs)
        {
            return new SaveFileDialog
            {
                ValidateNames = true,
                DefaultExt = "*." + eventArgs.Extension,
                Filter = eventArgs.Description + "|*." + eventArgs.Extension
            };
        }

        /// <summary>
        /// Maps the application's ExportFormat onto an export path, with Xls mapped to Telerik's
        /// Text format. An unknown value throws ArgumentOutOfRangeException, which the caller's
        /// IO-only filter does not catch.
        /// </summary>
        private void Export(Stream output, ExportFormat exportFormat, IDisposable busyStateToken)
        {
            switch (exportFormat)
            {
                case ExportFormat.Html:
                    Export(output, CreateExportOptions(TelerikExportFormat.Html), busyStateToken);
                    break;
                case ExportFormat.Xlsx:
                    Export(output, s => AssociatedObject.ExportToXlsx(s, CreateDocumentExportOptions()), busyStateToken);
                    break;
                case ExportFormat.Csv:
                    Export(output, CreateExportOptions(TelerikExportFormat.Csv), busyStateToken);
                    break;
                case ExportFormat.ExcelML:
                    Export(output, CreateExportOptions(TelerikExportFormat.ExcelML), busyStateToken);
                    break;
                case ExportFormat.Xls:
                    Export(output, CreateExportOptions(TelerikExportFormat.Text), busyStateToken);
                    break;
                case ExportFormat.Pdf:
                    Export(output, ExportToPdf, busyStateToken);
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(exportFormat), exportFormat, null);
            }
        }

        private void Export(Stream output, GridViewExportOptions exportOptions, IDisposable busyStateToken)
        {
            // busyStateToken.Dispose is passed as the completion callback, so the busy state ends
            // when the asynchronous export finishes rather than when this call returns.
            AssociatedObject.ExportAsync(output, busyStateToken.Dispose, exportOptions, true);
        }

        /// <summary>
        /// Header, column-footer and group-footer rows are included, and text is written with
        /// UTF-8.
        /// </summary>
        private static GridViewExportOptions CreateExportOptions(TelerikExportFormat exportFormat)
        {
            return new GridViewExportOptions
            {
                ShowColumnFooters = true,
                ShowColumnHeaders = true,
                ShowGroupFooters = true,
                Encoding = new UTF8Encoding(),
                Format = exportFormat
            };
        }

        /// <summary>
        /// On this synchronous path the stream and the token are disposed in finally whether the
        /// exporter succeeds or throws, which is why the caller leaves the token alone once
        /// exportStarted is true.
        /// </summary>
        private static void Export(Stream output, Action<Stream> exporter, IDisposable busyStateToken)
        {
            try
            {
                exporter.Invoke(output);
            }
            finally
            {
                output.Dispose();
                busyStateToken.Dispose();
            }
        }

        /// <summary>
        /// Xlsx uses the same header and footer rows as the other formats but takes no encoding
        /// setting.
        /// </summary>
        private static GridViewDocumentExportOptions CreateDocumentExportOptions()
        {
            return new GridViewDocumentExportOptions
            {
                ShowColumnFooters = true,
                ShowColumnHeaders = true,
                ShowGroupFooters = true
            };
        }

        /// <summary>
        /// The grid is converted into a RadDocument and every table gets a border. The document is
        /// then set to landscape pages, and Measure against the maximum document size followed by
        /// Arrange at the resulting desired size computes the layout before the PDF provider writes
        /// it.
        /// </summary>
        private void ExportToPdf(Stream stream)
        {
            var document = GridViewHelper.CreateDocument(AssociatedObject);
            AddBorderToTables(document);
            var provider = new PdfFormatProvider
            {
                ExportSettings = CreateExportSettings()
            };

            document.LayoutMode = DocumentLayoutMode.Paged;
            document.SectionDefaultPageOrientation = PageOrientation.Landscape;
            document.Measure(RadDocument.MAX_DOCUMENT_SIZE);
            document.Arrange(new RectangleF(PointF.Empty, document.DesiredSize));

            provider.Export(document, stream);
        }

        /// <summary>
        /// Every table that EnumerateChildrenOfType finds gets a 1-unit single black border on all
        /// its sides.
        /// </summary>
        private static void AddBorderToTables(RadDocument document)
        {
            var tables = document.EnumerateChildrenOfType<Table>();
            foreach (var table in tables)
            {
                table.Borders = new TableBorders(new Border(1, BorderStyle.Single, Colors.Black));
            }
        }

        /// <summary>
        /// Page contents are deflated at level 9, the strongest setting, and image compression is
        /// chosen automatically.
        /// </summary>
        private static PdfExportSettings CreateExportSettings()
        {
            return new PdfExportSettings
            {
                ContentsCompressionMode = PdfContentsCompressionMode.Deflate,
                ContentsDeflaterCompressionLevel = 9,
                ImagesCompressionMode = PdfImagesCompressionMode.Automatic
            };
        }
    }
}

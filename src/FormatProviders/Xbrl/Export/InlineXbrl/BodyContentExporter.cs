/*
 * Renders the main document body as a page-container div. A DevExpress document printer computes
 * the layout and hands it to a callback that exports each page. The constructor builds the page
 * exporter from the factory and fills the context's tag-bookmark caches from the main piece table.
 * The callback then fills the bookmark-box caches from the whole wrapped layout before the first
 * page is exported. All markup goes through the context's writer.
 */
using System;
using DevExpress.Utils;
using DevExpress.XtraRichEdit.Drawing;
using DevExpress.XtraRichEdit.Layout;
using DevExpress.XtraRichEdit.Layout.Export;
using DevExpress.XtraRichEdit.Model;
using EnsureThat;
using FormatProviders.Xbrl.Export.InlineXbrl.Infrastructure;
using FormatProviders.Xbrl.Export.InlineXbrl.Models;

namespace FormatProviders.Xbrl.Export.InlineXbrl
{
    internal sealed class BodyContentExporter : IBodyContentExporter
    {
        #region Fields

        private readonly IPageExporter _pageExporter;
        private readonly DocumentModel _documentModel;
        private readonly IHtmlWriter _writer;
        private readonly InlineXbrlExportingContext _context;

        #endregion

        #region Constructors

        public BodyContentExporter(Func<InlineXbrlExportingContext, IPageExporter> pageExporterFactory , DocumentModel documentModel, InlineXbrlExportingContext context)
        {
            Ensure.That(pageExporterFactory, nameof(pageExporterFactory)).IsNotNull();
            Ensure.That(documentModel, nameof(documentModel)).IsNotNull();
            Ensure.That(context, nameof(context)).IsNotNull();

            _pageExporter = pageExporterFactory(context);
            _documentModel = documentModel;
            _writer = context.Writer;
            _context = context;

            // Filled here, before Export, so the caches already exist when the layout callback
            // runs.
            context.InitializeTagBookmarksCaches(documentModel.MainPieceTable);
        }

        #endregion

        #region Methods

        public void Export()
        {
            using DocumentPrinter documentPrinter = CreateDocumentPrinter(_documentModel);

            // Format calls the private Export overload with the computed layout; the using
            // declaration disposes the printer once Format returns.
            documentPrinter.Format(Export);
        }

        private static DocumentPrinter CreateDocumentPrinter(DocumentModel documentModel)
        {
            return new BrickDocumentPrinter(documentModel, new BrickDocumentPrinterMeasurementAndDrawingStrategyProvider(AzureCompatibility.Enable));
        }

        private void Export(DocumentLayout documentLayout)
        {
            _writer.StartTag("div");
            _writer.AddAttribute("id", "page-container");

            var documentLayoutWrapper = new DocumentLayoutWrapper(documentLayout, documentLayout.DocumentModel.MainPieceTable);

            // Filled from the complete layout before the page loop, so the caches cover every
            // page, not just those already exported.
            _context.InitializeBookmarkBoxesCaches(documentLayoutWrapper);

            foreach (PageWrapper pageWrapper in documentLayoutWrapper.Pages)
            {
                // Pages are exported in layout order, each against the main piece table with the
                // same flag and "page" argument.
                _pageExporter.Export(pageWrapper, documentLayout.DocumentModel.MainPieceTable, true, "page");
            }

            // Closes the page-container div only after the last page has been written.
            _writer.EndFullTag();
        }

        #endregion
    }
}

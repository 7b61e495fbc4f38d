/*
 * Exports a document as an XHTML file. PrepareDocument strips every bookmark from the single
 * segment's content, which changes the document itself. ExportDocument builds XHTML-specific
 * inline XBRL settings from the export title. It then lets the inline XBRL document exporter
 * render the document as text and writes that text to the export path.
 */
using System.IO;
using System.Linq;
using System.Text;
using Common.DevExpressExtensions;
using Data;
using Data.Interfaces;
using DevExpress.XtraRichEdit.API.Native;
using EnsureThat;
using FormatProviders.Xbrl.Contracts;
using Services.Export.Contracts;

namespace Services.Export.DocumentExporters
{
    internal sealed class XHtmlExporter : DocumentExporterBase
    {
        private readonly IInlineXbrlDocumentExporter _inlineXbrlDocumentExporter;

        public XHtmlExporter(IInlineXbrlDocumentExporter inlineXbrlDocumentExporter)
        {
            Ensure.That(inlineXbrlDocumentExporter, nameof(inlineXbrlDocumentExporter)).IsNotNull();

            _inlineXbrlDocumentExporter = inlineXbrlDocumentExporter;
        }

        protected override void PrepareDocument(IRatDocument document)
        {
            RemoveAllBookmarksFromDocumentContent(document);
        }

        protected override void ExportDocument(IRatDocument document, Contracts.Models.ExportSettings exportSettings)
        {
            var settings = InlineXbrlExportSettings.CreateInlineXbrlExportSettingsForXHtmlExport(exportSettings.Title);
            var xhtmlDocument = _inlineXbrlDocumentExporter.Export(settings, document);
            // Passing false for append overwrites any existing file, and UTF8Encoding(true) writes
            // a UTF-8 byte order mark at the start.
            using (var sw = new StreamWriter(exportSettings.ExportFilePath, false, new UTF8Encoding(true)))
            {
                sw.Write(xhtmlDocument);
                sw.Flush();
            }
        }

        private static void RemoveAllBookmarksFromDocumentContent(IRatDocument document)
        {
            document.DocumentSegments.GetSingleSegmentContentNew().UpdateDocument(sd =>
            {
                // ToList takes a snapshot, so removing bookmarks does not change the collection
                // being enumerated.
                foreach (var bookmark in sd.Bookmarks.ToList())
                {
                    sd.Bookmarks.Remove(bookmark);
                }
            });
        }
    }
}

/*
 * Writes the HTML body of an Inline XBRL export. When markup is enabled, it first emits a hidden
 * ix:header holding the hidden, references and resources sections, then renders the document
 * content. Content export runs in a fixed order: the source content is preprocessed for vertical
 * text, a separate export model is created from the result, and a content exporter built by the
 * injected factory writes that model. All output goes through the shared context writer, whose
 * StartTag and EndTag calls must stay paired so tags nest correctly.
 */
using System;
using Common.DevExpressExtensions;
using DevExpress.XtraRichEdit.Model;
using EnsureThat;
using FormatProviders.Xbrl.Contracts;
using FormatProviders.Xbrl.Export.InlineXbrl.Helpers;
using FormatProviders.Xbrl.Export.InlineXbrl.Infrastructure;
using FormatProviders.Xbrl.Export.InlineXbrl.InlineXbrlElementExporters;
using FormatProviders.Xbrl.Export.InlineXbrl.Services;

namespace FormatProviders.Xbrl.Export.InlineXbrl.HtmlDocumentPartExporters
{
    internal sealed class BodyExporter : IBodyExporter
    {
        private readonly IHiddenElementExporter _hiddenElementExporter;
        private readonly IReferencesElementExporter _referencesElementExporter;
        private readonly IResourcesElementExporter _resourcesElementExporter;
        private readonly ITextWithVerticalDirectionPreprocessingService _textWithVerticalDirectionPreprocessingService;
        private readonly Func<DocumentModel, InlineXbrlExportingContext, IBodyContentExporter> _bodyContentExporterFactory;

        public BodyExporter(IHiddenElementExporter hiddenElementExporter,
                            IReferencesElementExporter referencesElementExporter,
                            IResourcesElementExporter resourcesElementExporter,
                            ITextWithVerticalDirectionPreprocessingService textWithVerticalDirectionPreprocessingService,
                            Func<DocumentModel, InlineXbrlExportingContext, IBodyContentExporter> bodyContentExporterFactory)
        {
            // Every dependency is checked up front, so a missing one fails at construction rather
            // than midway through writing the body.
            Ensure.That(hiddenElementExporter, "hiddenElementExporter").IsNotNull();
            Ensure.That(referencesElementExporter, "referencesElementExporter").IsNotNull();
            Ensure.That(resourcesElementExporter, "resourcesElementExporter").IsNotNull();
            Ensure.That(textWithVerticalDirectionPreprocessingService, "textWithVerticalDirectionPreprocessingService").IsNotNull();
            Ensure.That(bodyContentExporterFactory, "bodyContentExporterFactory").IsNotNull();

            _hiddenElementExporter = hiddenElementExporter;
            _referencesElementExporter = referencesElementExporter;
            _resourcesElementExporter = resourcesElementExporter;
            _textWithVerticalDirectionPreprocessingService = textWithVerticalDirectionPreprocessingService;
            _bodyContentExporterFactory = bodyContentExporterFactory;
        }

        public void ExportBody(InlineXbrlExportingContext context, InlineXbrlExportSettings exportSettings)
        {
            context.Writer.StartTag("body");
            {
                // Without Inline XBRL markup, the body holds only the rendered content and no
                // ix:header.
                if (exportSettings.ShouldExportInlineXbrlMarkup)
                    WriteInlineXbrlHeader(context, exportSettings);

                ExportBodyContent(context);
            }
            context.Writer.EndTag(); // body
        }

        private void WriteInlineXbrlHeader(InlineXbrlExportingContext context, InlineXbrlExportSettings exportSettings)
        {
            context.Writer.StartTag("div");
            context.Writer.AddAttribute("style", "display:none;");
            // Opens ix:header, in the namespace taken from the context settings, inside a div
            // hidden by its inline style. The three sections are written in this order. The two
            // EndTag calls close ix:header first and then the div.
            context.Writer.StartTag("ix", "header", context.Settings.Namespace);
            {
                _hiddenElementExporter.ExportInlineXbrlHiddenElements(context);
                _referencesElementExporter.ExportInlineXbrlReferencesElement(context, exportSettings.ExtensionPackageFileNameBase);
                _resourcesElementExporter.ExportInlineXbrlResourcesElement(context);
            }
            context.Writer.EndTag(); // ix:header
            context.Writer.EndTag(); // div
        }

        private void ExportBodyContent(InlineXbrlExportingContext context)
        {
            var documentModel = context.DocumentContent.GetDocumentModel();

            // This runs on the original content before the copy is made, so its changes carry into
            // the export model. Moving it after CreateDocumentModelForExport would leave them out.
            _textWithVerticalDirectionPreprocessingService.Preprocess(context.DocumentContent, documentModel.UnitConverter);

            var documentModelForExport = CreateDocumentModelForExport(documentModel);

            _bodyContentExporterFactory(documentModelForExport, context).Export();
        }

        /// <summary>
        /// In the copy, field codes are toggled off so fields are exported as their results. Image
        /// loading is completed before the content exporter reads the images.
        /// </summary>
        private static DocumentModel CreateDocumentModelForExport(DocumentModel documentModel)
        {
            var documentModelForExport = documentModel.CreateDocumentModelForExport(_ => { });
            documentModelForExport.ToggleAllFieldCodes(false);
            documentModelForExport.EnsureImageLoadComplete();

            return documentModelForExport;
        }
    }
}

/*
 * Writes the HTML body with a hidden ix:header that is always present, followed by the document
 * content rendered by a content exporter built by a factory. Its header layout matches
 * BodyExporter's, but it has no markup switch, no vertical-text preprocessing and no export copy
 * of the document model.
 */
using System;
using Common.DevExpressExtensions;
using DevExpress.XtraRichEdit.Model;
using EnsureThat;
using FormatProviders.Xbrl.Contracts;
using FormatProviders.Xbrl.Export.InlineXbrl.InlineXbrlElementExporters;

namespace FormatProviders.Xbrl.Export.InlineXbrl.HtmlDocumentPartExporters
{
    internal sealed class LegacyBodyExporter : ILegacyBodyExporter
    {
        private readonly IHiddenElementExporter _hiddenElementExporter;
        private readonly IReferencesElementExporter _referencesElementExporter;
        private readonly IResourcesElementExporter _resourcesElementExporter;
        /// <summary>
        /// Builds a content exporter for each call from the document model and this context.
        /// </summary>
        private readonly Func<DocumentModel, LegacyInlineXbrlExportingContext, ILegacyBodyContentExporter> _bodyContentExporterFactory;

        public LegacyBodyExporter(IHiddenElementExporter hiddenElementExporter,
                                    IReferencesElementExporter referencesElementExporter,
                                    IResourcesElementExporter resourcesElementExporter,
                                    Func<DocumentModel, LegacyInlineXbrlExportingContext, ILegacyBodyContentExporter> bodyContentExporterFactory)
        {
            Ensure.That(hiddenElementExporter, "hiddenElementExporter").IsNotNull();
            Ensure.That(referencesElementExporter, "referencesElementExporter").IsNotNull();
            Ensure.That(resourcesElementExporter, "resourcesElementExporter").IsNotNull();
            Ensure.That(bodyContentExporterFactory, "bodyContentExporterFactory").IsNotNull();

            _hiddenElementExporter = hiddenElementExporter;
            _referencesElementExporter = referencesElementExporter;
            _resourcesElementExporter = resourcesElementExporter;
            _bodyContentExporterFactory = bodyContentExporterFactory;
        }

        public void ExportBody(LegacyInlineXbrlExportingContext context, InlineXbrlExportSettings exportSettings)
        {
            context.Writer.StartTag("body");
            {
                // Unlike BodyExporter, the header is written regardless of
                // exportSettings.ShouldExportInlineXbrlMarkup. Only ExtensionPackageFileNameBase
                // is read from the settings.
                WriteInlineXbrlHeader(context, exportSettings);
                ExportBodyContent(context);
            }
            context.Writer.EndTag(); // body
        }

        private void WriteInlineXbrlHeader(LegacyInlineXbrlExportingContext context, InlineXbrlExportSettings exportSettings)
        {
            context.Writer.StartTag("div");
            context.Writer.AddAttribute("style", "display:none;");
            // ix:header is opened inside a div hidden by inline style. The EndTag calls close
            // ix:header first and then the div, so the order of the two closes matters.
            context.Writer.StartTag("ix", "header", context.Settings.Namespace);
            {
                _hiddenElementExporter.ExportInlineXbrlHiddenElements(context);
                _referencesElementExporter.ExportInlineXbrlReferencesElement(context, exportSettings.ExtensionPackageFileNameBase);
                _resourcesElementExporter.ExportInlineXbrlResourcesElement(context);
            }
            context.Writer.EndTag(); // ix:header
            context.Writer.EndTag(); // div
        }

        private void ExportBodyContent(LegacyInlineXbrlExportingContext context)
        {
            // The content's own document model goes straight to the content exporter, without
            // preprocessing, field-code toggling or image-load completion, so the exporter works
            // on the same model the content holds.
            var documentModel = context.DocumentContent.GetDocumentModel();

            _bodyContentExporterFactory(documentModel, context).Export();
        }
    }
}

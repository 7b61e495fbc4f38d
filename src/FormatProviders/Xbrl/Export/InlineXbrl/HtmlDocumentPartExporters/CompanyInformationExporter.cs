/*
 * Writes a footer after a horizontal rule. The footer is one centered paragraph holding a 16 by 16
 * application logo, read from an embedded resource and written as a base64 PNG, optionally
 * followed by a text and a link naming the application and its version.
 */
using System;
using Common.Constants;
using EnsureThat;
using FormatProviders.Xbrl.Export.InlineXbrl.Infrastructure;
using FormatProviders.Xbrl.Export.InlineXbrl.Services;

namespace FormatProviders.Xbrl.Export.InlineXbrl.HtmlDocumentPartExporters
{
    internal sealed class CompanyInformationExporter : ICompanyInformationExporter
    {
        private readonly Func<InlineXbrlExportingContext, IDrawingObjectExporter> _drawingObjectExporterFactory;

        public CompanyInformationExporter(Func<InlineXbrlExportingContext, IDrawingObjectExporter> drawingObjectExporterFactory)
        {
            Ensure.That(drawingObjectExporterFactory, "drawingObjectExporterFactory").IsNotNull();

            _drawingObjectExporterFactory = drawingObjectExporterFactory;
        }

        /// <summary>
        /// The logo and the optional link are written after the paragraph's style attribute and
        /// before its single EndTag, so everything stays inside one p element.
        /// </summary>
        public void ExportCompanyInformation(InlineXbrlExportingContext context, bool shouldAddLink)
        {
            WriteHorizontalLine(context.Writer);

            context.Writer.StartTag("p");
            context.Writer.AddAttribute("style", "text-align:center;font-family:Verdana;font-size:10pt;vertical-align:middle;");
            WriteDocumentLogo(context);

            if (shouldAddLink)
            {
                const string linkText = " Report authored in ";

                context.Writer.WriteValue(linkText);
                WriteLink(context.Writer);
            }
            context.Writer.EndTag();
        }

        private static void WriteHorizontalLine(IHtmlWriter writer)
        {
            writer.StartTag("hr");
            writer.EndTag();
        }

        private void WriteDocumentLogo(InlineXbrlExportingContext context)
        {
            var drawingService = _drawingObjectExporterFactory(context);

            drawingService.ExportImageToBase64(16f, 16f, "png", ReadDocumentLogo(), "middle");
        }

        private byte[] ReadDocumentLogo()
        {
            const string LogoResourceName = "FormatProviders.Xbrl.GalveRiaReport16.png";
            // The resource is looked up in the assembly that defines this class. If the name is
            // not embedded there, GetManifestResourceStream returns null and reading stream.Length
            // throws.
            using (var stream = GetType().Assembly.GetManifestResourceStream(LogoResourceName))
            {
                var data = new byte[stream.Length];
                stream.Read(data, 0, data.Length);
                return data;
            }
        }

        private static void WriteLink(IHtmlWriter writer)
        {
            writer.StartTag("a");
            writer.AddAttribute("href", "https://www.vendor.example");
            // The link text joins the application name and version with " v"; for example, a name
            // X with version 2.1 gives "X v2.1".
            writer.WriteValue(ApplicationInfo.Name + " v" + ApplicationInfo.Version);
            writer.EndTag();
        }
    }
}

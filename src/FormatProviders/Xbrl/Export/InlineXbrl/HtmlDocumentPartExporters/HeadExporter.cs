/*
 * Writes a comment with the running application's version, then a head element containing a UTF-8
 * content-type meta tag, the given title and an empty dummyStyle element.
 */
using System;
using System.Reflection;
using System.Windows;
using Common.Constants;
using FormatProviders.Xbrl.Export.InlineXbrl.Infrastructure;

namespace FormatProviders.Xbrl.Export.InlineXbrl.HtmlDocumentPartExporters
{
    internal sealed class HeadExporter : IHeadExporter
    {
        public void ExportHead(IInlineXbrlExportingContext context, string title)
        {
            WriteVersionComment(context.Writer);

            context.Writer.StartTag("head");
            // The finally block closes head even if writing a child tag throws, so the writer's
            // open tags stay balanced for whatever handles the exception.
            try
            {
                WriteMetaTag(context.Writer);
                WriteTitleTag(context.Writer, title);
                WriteDummyStyleTag(context.Writer);
            }
            finally
            {
                context.Writer.EndTag(); // head
            }
        }

        private static void WriteVersionComment(IHtmlWriter writer)
        {
            // The version comes from the assembly of the current WPF Application object, so this
            // needs a running Application. Application.Current is null otherwise, and this line
            // throws.
            Version appVersion = Application.Current.GetType().Assembly.GetName().Version;

            writer.WriteComment(string.Format("Instance document produced by {0} ({1}) version {2}",
                                                ApplicationInfo.Name, "vendor.example", appVersion));
        }

        private static void WriteMetaTag(IHtmlWriter writer)
        {
            writer.StartTag("meta");
            {
                writer.AddAttribute("http-equiv", "Content-Type");
                writer.AddAttribute("content", "text/html; charset=utf-8");
            }
            writer.EndTag();
        }

        private static void WriteTitleTag(IHtmlWriter writer, string title)
        {
            writer.StartTag("title");
            writer.WriteValue(title);
            writer.EndTag();
        }

        private static void WriteDummyStyleTag(IHtmlWriter writer)
        {
            writer.StartTag("dummyStyle");
            writer.EndTag();
        }
    }
}

/*
 * Produces an inline XBRL document as a string by writing through an XmlWriter over a memory
 * stream. The writer receives the html root with its namespace and language attributes, then the
 * head and body from injected exporters that share one exporting context. That context carries the
 * validation service, settings, writer, continuous tag groups and the anchor ids of partially
 * overlapping tag bookmarks. Styles are filled in last, by replacing a placeholder in the finished
 * text with CSS built from the classes the context collected during the export.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using Common;
using Common.DevExpressExtensions;
using Common.Extensions;
using Data;
using Data.Interfaces;
using DevExpress.XtraRichEdit.API.Native;
using EnsureThat;
using FormatProviders.Xbrl.Contracts;
using FormatProviders.Xbrl.Export.InlineXbrl.Extensions;
using FormatProviders.Xbrl.Export.InlineXbrl.HtmlDocumentPartExporters;
using FormatProviders.Xbrl.Export.InlineXbrl.Infrastructure;
using FormatProviders.Xbrl.Export.InlineXbrl.Styles;
using FormatProviders.Xbrl.Extensions;
using Services.Contracts.Validation;
using Tagging.Contracts;
using TaxonomyData;
using Constants = FormatProviders.Xbrl.Constants;

namespace FormatProviders.Xbrl.Export.InlineXbrl
{
    internal sealed class LegacyInlineXbrlDocumentExporter : ILegacyInlineXbrlDocumentExporter
    {
        private readonly IContinuousTagFinder _continuousTagFinder;
        private readonly IValidationService _validationService;
        private readonly ILegacyDocumentStyleExporter _documentStyleExporter;
        private readonly IHeadExporter _headExporter;
        private readonly ILegacyBodyExporter _bodyExporter;

        public LegacyInlineXbrlDocumentExporter(IContinuousTagFinder continuousTagFinder,
            IValidationService validationService, ILegacyDocumentStyleExporter documentStyleExporter,
            IHeadExporter headExporter, ILegacyBodyExporter bodyExporter)
        {
            // EnsureThat throws for any null dependency, so a constructed exporter always holds
            // all five.
            Ensure.That(continuousTagFinder, nameof(continuousTagFinder)).IsNotNull();
            Ensure.That(validationService, nameof(validationService)).IsNotNull();
            Ensure.That(documentStyleExporter, nameof(documentStyleExporter)).IsNotNull();
            Ensure.That(headExporter, nameof(headExporter)).IsNotNull();
            Ensure.That(bodyExporter, nameof(bodyExporter)).IsNotNull();

            _continuousTagFinder = continuousTagFinder;
            _validationService = validationService;
            _documentStyleExporter = documentStyleExporter;
            _headExporter = headExporter;
            _bodyExporter = bodyExporter;
        }

        public string Export(InlineXbrlExportSettings exportSettings, IRatDocument document)
        {
            using (var memoryStream = new MemoryStream())
            {
                // The context is returned out of the writer scope so that its CSS class
                // repository, filled while the body was written, can feed the style export.
                var context = Export(exportSettings, document, memoryStream);

                // We need to add the styles after the html.
                return memoryStream.ReadAllText().Into(content => AddStyles(content, context.CssClassesRepository));
            }
        }

        /// <summary>
        /// Order matters here: the context is built before any output, the html start tag must
        /// precede its attributes, and the head is written before the body. Flush pushes buffered
        /// XML into the stream so that the caller's read sees all of it.
        /// </summary>
        private LegacyInlineXbrlExportingContext Export(InlineXbrlExportSettings exportSettings, IRatDocument document,
            Stream output)
        {
            var xmlWriterSettings = CreateXmlWriterSettings(omitXmlDeclaration: !exportSettings.UseXmlHeader);

            using (var xmlWriter = XmlWriter.Create(output, xmlWriterSettings))
            {
                var writer = new HtmlDocumentWriter(xmlWriter);

                var context = GetInlineXbrlExportingContext(exportSettings, document, writer);

                writer.WriteStartDocument();

                writer.StartTag("html", "http://www.w3.org/1999/xhtml");

                WriteHtmlTagAttributes(writer, exportSettings, document);

                _headExporter.ExportHead(context, exportSettings.TitleElementValue);

                _bodyExporter.ExportBody(context, exportSettings);

                writer.EndTag();

                xmlWriter.Flush();

                return context;
            }
        }

        /// <summary>
        /// CheckCharacters rejects characters not allowed in XML, OmitDuplicates drops repeated
        /// namespace declarations, and NewLineHandling.None keeps newlines in text as they are.
        /// </summary>
        private static XmlWriterSettings CreateXmlWriterSettings(bool omitXmlDeclaration)
        {
            return new XmlWriterSettings
            {
                CheckCharacters = true,
                ConformanceLevel = ConformanceLevel.Document,
                Encoding = Encoding.UTF8,
                NamespaceHandling = NamespaceHandling.OmitDuplicates,
                NewLineHandling = NewLineHandling.None,
                NewLineOnAttributes = false,
                OmitXmlDeclaration = omitXmlDeclaration
            };
        }

        private static void WriteHtmlTagAttributes(
            IHtmlWriter writer, InlineXbrlExportSettings exportSettings, IRatDocument document)
        {
            WriteXmlNamespacesForHtmlTag(writer, exportSettings, document);

            // The lang attribute is written only when the settings request it, while the
            // namespaces above are written unconditionally.
            if (!exportSettings.ShouldAddLanguageAttributeToRoot)
            {
                return;
            }

            writer.AddXmlAttribute("lang", exportSettings.LanguageCode);
        }

        private static void WriteXmlNamespacesForHtmlTag(IHtmlWriter writer, InlineXbrlExportSettings exportSettings,
            IRatDocument document)
        {
            // The ix prefix takes its URI from the settings, and every namespace the document
            // declares is then added under its own alias.
            writer.AddAttribute("xmlns", "ix", null, exportSettings.Namespace);

            foreach (var ns in document.XmlNamespaces)
            {
                writer.AddAttribute("xmlns", ns.Alias, null, ns.Uri);
            }
        }

        private LegacyInlineXbrlExportingContext GetInlineXbrlExportingContext(InlineXbrlExportSettings settings,
            IRatDocument document, IHtmlWriter writer)
        {
            return new LegacyInlineXbrlExportingContext(_validationService, settings, document, writer,
                _continuousTagFinder.CreateContinuousTagGroupContainer(document),
                GetOverlappingTagAnchorIds(document));
        }

        /// <summary>
        /// Checks every pair once (i &lt; j) and records the later-starting bookmark of a partial
        /// overlap, while nested or disjoint ranges are not recorded. For example, tb1 spans 10–30
        /// and tb2 spans 20–40, so 10 &lt; 20, 30 &lt; 40 and 20 &lt; 30 all hold and tb2's anchor
        /// id is added. A tb2 at 15–25 sits inside tb1 and fails 30 &lt; 25. The HashSet keeps each
        /// id once.
        /// </summary>
        private static IEnumerable<string> GetOverlappingTagAnchorIds(IRatDocument document)
        {
            var ids = new HashSet<string>();

            var tagBookmarksOrderedByStartPosition = GetTagBookmarksAssociatedWithTags(document);

            for (var i = 0; i < tagBookmarksOrderedByStartPosition.Count; i++)
            {
                var tb1 = tagBookmarksOrderedByStartPosition[i];

                for (var j = i + 1; j < tagBookmarksOrderedByStartPosition.Count; j++)
                {
                    var tb2 = tagBookmarksOrderedByStartPosition[j];

                    if (tb1.Range.Start.ToInt() < tb2.Range.Start.ToInt() &&
                        tb1.Range.End.ToInt() <  tb2.Range.End.ToInt() &&
                        tb2.Range.Start.ToInt() < tb1.Range.End.ToInt())
                    {
                        ids.Add(tb2.GetTagAnchorId());
                    }
                }
            }

            return ids;
        }

        private static IList<Bookmark> GetTagBookmarksAssociatedWithTags(IRatDocument document)
        {
            // Bookmarks are taken from the single segment's content viewed as a SubDocument. Only
            // anchor bookmarks whose tag anchor holds at least one tag are kept.
            var bookmarks = ((SubDocument)document.DocumentSegments.GetSingleSegmentContentNew()).Bookmarks;

            return bookmarks.Where(b => b.IsAnchorBookmark() &&
                                        document.TagAnchors.Find(b.GetTagAnchorId()).Tags.Any())
                .ToList();
        }

        /// <summary>
        /// String.Replace substitutes every occurrence of the placeholder with the exported style
        /// text.
        /// </summary>
        private string AddStyles(string content, LegacyCssClassesRepository cssClassesRepository)
        {
            return content.Replace(Constants.Styles.DummyTag, _documentStyleExporter.ExportDocumentStyles(cssClassesRepository));
        }
    }
}

/*
 * Wraps a paragraph's export in a "p" element, writes its style class, and brackets the
 * caller-supplied content export with continuous tag markup. The three collaborators are built
 * from factories bound to one shared exporting context, so they all use the same writer and
 * tag-context state. Before the content is written, each continuous tag context without a block
 * container has its start exported. A tag that has no continuations within the paragraph is
 * exported and then removed from the context. After the content is written, every tag context
 * still present gets its end exported.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.XtraRichEdit.Model;
using EnsureThat;
using FormatProviders.Xbrl.Export.InlineXbrl.Extensions;
using FormatProviders.Xbrl.Export.InlineXbrl.Styles;

namespace FormatProviders.Xbrl.Export.InlineXbrl.Services
{
    /// <summary>
    /// A legacy service for exporting paragraphs inside an inline XBRL uploaded file.
    /// </summary>
    internal sealed class ParagraphEnvironmentExporter : IParagraphEnvironmentExporter
    {
        private readonly ILegacyParagraphStyleDefinitionService _paragraphStyleDefinitionService;
        private readonly ILegacyTagAnnotationExporter _tagAnnotationExporter;
        private readonly ILegacyContinuousTagResolver _continuousTagResolver;
        private readonly LegacyInlineXbrlExportingContext _context;

        /// <summary>
        /// Null arguments are rejected before any factory runs. Each factory is then called once
        /// with the same context, so the collaborators share its state with this exporter.
        /// </summary>
        public ParagraphEnvironmentExporter(Func<LegacyInlineXbrlExportingContext, ILegacyParagraphStyleDefinitionService> paragraphStyleDefinitionServiceFactory,
            Func<LegacyInlineXbrlExportingContext, ILegacyTagAnnotationExporter> tagAnnotationExporterFactory,
            Func<LegacyInlineXbrlExportingContext, ILegacyContinuousTagResolver> continuousTagResolverFactory,
            LegacyInlineXbrlExportingContext context)
        {
            Ensure.That(paragraphStyleDefinitionServiceFactory, nameof(paragraphStyleDefinitionServiceFactory)).IsNotNull();
            Ensure.That(tagAnnotationExporterFactory, nameof(tagAnnotationExporterFactory)).IsNotNull();
            Ensure.That(continuousTagResolverFactory, nameof(continuousTagResolverFactory)).IsNotNull();
            Ensure.That(context, nameof(context)).IsNotNull();
            
            _paragraphStyleDefinitionService = paragraphStyleDefinitionServiceFactory(context);
            _tagAnnotationExporter = tagAnnotationExporterFactory(context);
            _continuousTagResolver = continuousTagResolverFactory(context);
            _context = context;
        }

        /// <summary>
        /// Exports a <paramref name="paragraph"/> with its content and properties.
        /// </summary>
        /// <param name="paragraph">The <see cref="Paragraph"/> to export.</param>
        /// <param name="exportParagraph">A function that exports a paragraph.</param>
        /// <returns>A new <see cref="ParagraphIndex" /> that represents where the exported paragraph ends.</returns>
        public ParagraphIndex ExportParagraph(Paragraph paragraph, Func<ParagraphIndex> exportParagraph)
        {
            // The "p" element encloses everything that ExportParagraphContent writes, including
            // the style class and the tag starts and ends.
            _context.Writer.StartTag("p");
            var exportedParagraphInterval = ExportParagraphContent(paragraph, exportParagraph);
            _context.Writer.EndCurrentTags("p");

            return exportedParagraphInterval;
        }

        /// <summary>
        /// Exports the content and properties of a <paramref name="paragraph"/>.
        /// </summary>
        /// <param name="paragraph">The <see cref="Paragraph"/> with the content to export.</param>
        /// <param name="exportParagraph">A function that exports a paragraph's content.</param>
        /// <returns>A new <see cref="ParagraphIndex" /> that represents where the exported paragraph ends.</returns>
        public ParagraphIndex ExportParagraphContent(Paragraph paragraph, Func<ParagraphIndex> exportParagraph)
        {
            // The class is written before any tag markup or content, so it belongs to the element
            // that was just opened.
            _context.TryWriteDocumentElementClass(_paragraphStyleDefinitionService.GetParagraphStyle(paragraph), "p");

            StartExportingContinuousTagsInsideBlock(paragraph);

            // The caller's delegate exports the actual runs, and the index it returns is passed
            // back unchanged.
            var exportedParagraphInterval = exportParagraph();

            // The list of contexts is fetched again here, so any context popped while starting
            // tags is not ended.
            EndExportingContinuousTagsInsideBlock();

            return exportedParagraphInterval;
        }

        private void StartExportingContinuousTagsInsideBlock(Paragraph paragraph)
        {

            foreach (var tagContext in GetContinuousTagContextsNotWrappingBlocks())
            {
                // Continuations are looked for between the paragraph's first run and the run at
                // the bookmark's normalized end.
                if (_continuousTagResolver.DoTagsHaveContinuations(paragraph, tagContext.TagBookmark, paragraph.FirstRunIndex,
                    tagContext.TagBookmark.Interval.NormalizedEnd.RunIndex))
                {
                    // A tag whose start was already written is not opened a second time, which
                    // avoids a duplicate start element.
                    if (_tagAnnotationExporter.WereStartTagsAlreadyExported(tagContext.TagBookmark))
                    {
                        continue;
                    }

                    _tagAnnotationExporter.ExportContinuousTagStart(tagContext.TagBookmark, true);
                    continue;
                }

                // A tag with no continuations is started with the flag set to false. Its context
                // is then popped by anchor id, so the end step and later paragraphs no longer see
                // it.
                _tagAnnotationExporter.ExportContinuousTagStart(tagContext.TagBookmark, false);
                _context.PopContinuousTagContext(tagContext.TagBookmark.GetTagAnchorId());
            }
        }

        private IEnumerable<TagExportingContext> GetContinuousTagContextsNotWrappingBlocks()
        {
            // ToList takes a copy, so popping contexts inside the caller's foreach does not change
            // the sequence being enumerated.
            return _context.GetContinuousTagContexts().Where(m => m.BlockContainer == null).ToList();
        }

        private void EndExportingContinuousTagsInsideBlock()
        {
            foreach (var tagContext in GetContinuousTagContextsNotWrappingBlocks())
            {
                // Every remaining tag context without a block container gets an end written inside
                // this paragraph, including tags that continue further.
                _tagAnnotationExporter.ExportContinuousTagEnd(tagContext.TagBookmark);
            }
        }
    }
}

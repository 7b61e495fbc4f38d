/*
 * Applies the document's "Header" and "Footer" paragraph styles to the first paragraph of each
 * section's first-page and primary headers and footers. It also puts a right-aligned tab stop at
 * the right margin of that paragraph. The styles are looked up once per section for each kind.
 * Each lambda wraps the edit in a matching BeginUpdate and EndUpdate pair. If a style is missing,
 * an error is logged and only the style step is skipped, so the tab is still added.
 */
using Common;
using Common.Extensions;
using DevExpress.XtraRichEdit.API.Native;
using DocumentSegments.Contracts;
using EnsureThat;
using Prism.Logging;
using SuccincT.Options;
using System;
using System.Linq;

namespace DocumentSegments.Services
{
    internal sealed class HeaderFooterConfigurator : IHeaderFooterConfigurator
    {
        private readonly ILoggerFacade _logger;

        public HeaderFooterConfigurator(ILoggerFacade logger)
        {
            Ensure.That(logger, nameof(logger)).IsNotNull();
            _logger = logger;
        }

        public void ConfigureHeaderFooter(Document document)
        {
            Ensure.That(document, nameof(document)).IsNotNull();

            foreach (var section in document.Sections)
            {
                // The same sub-document returned by BeginUpdateHeader must be handed back to
                // EndUpdateHeader to finish the edit.
                TrySetStyleAndAddTabToFirstParagraphInFirstAndPrimaryHeadersOrFooters(document, section, "Header", (type, update) =>
                {
                    var header = section.BeginUpdateHeader(type);
                    update(header);
                    section.EndUpdateHeader(header);
                });
                TrySetStyleAndAddTabToFirstParagraphInFirstAndPrimaryHeadersOrFooters(document, section, "Footer", (type, update) =>
                {
                    var footer = section.BeginUpdateFooter(type);
                    update(footer);
                    section.EndUpdateFooter(footer);
                });
            }
        }

        private void TrySetStyleAndAddTabToFirstParagraphInFirstAndPrimaryHeadersOrFooters(
            Document document,
            Section section,
            string paragraphStyleName,
            Action<HeaderFooterType, Action<SubDocument>> updateOrCreateThenUpdateHeaderOrFooter)
        {
            // The lookup runs for every section, so a missing style logs one error for each
            // section and kind.
            var paragraphStyle = TryFindParagraphStyle(document, paragraphStyleName);
            updateOrCreateThenUpdateHeaderOrFooter(
                HeaderFooterType.First,
                sd => TrySetStyleAndAddTabToFirstParagraph(sd, section, paragraphStyle));
            updateOrCreateThenUpdateHeaderOrFooter(
                HeaderFooterType.Primary,
                sd => TrySetStyleAndAddTabToFirstParagraph(sd, section, paragraphStyle));
        }

        private Option<ParagraphStyle> TryFindParagraphStyle(Document document, string styleName)
        {
            // A null from the style indexer is treated as not found. The Option lets callers skip
            // styling without a null check.
            var paragraphStyle = document.ParagraphStyles[styleName];
            if (paragraphStyle is null)
            {
                _logger.Error($"Style '{styleName}' was not found");
                return Option<ParagraphStyle>.None();
            }

            return Option<ParagraphStyle>.Some(paragraphStyle);
        }

        private static void TrySetStyleAndAddTabToFirstParagraph(
            SubDocument document,
            Section section,
            Option<ParagraphStyle> paragraphStyle)
        {
            // First() throws InvalidOperationException if the header or footer has no paragraphs.
            var paragraph = document.Paragraphs.First();

            // The style is assigned only when the Option holds a value. With None, the paragraph
            // keeps its current style.
            paragraphStyle.MatchExec(ps => paragraph.Style = ps);

            // Tab changes are made on this collection and take effect only when it is passed back
            // to EndUpdateTabs.
            var tabs = paragraph.BeginUpdateTabs(false);
            // This is the width of the text area. For example, a page width of 850 with left and
            // right margins of 100 each gives a tab at 650, which is the right margin.
            var width = section.Page.Width - section.Margins.Left - section.Margins.Right;
            tabs.Add(new TabInfo()
            {
                Alignment = TabAlignmentType.Right,
                Position = width
            });
            paragraph.EndUpdateTabs(tabs);
        }
    }
}

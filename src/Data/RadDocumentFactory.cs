/*
 * Deep-copies a RadDocument and then repairs each copied section against its source, pairing
 * sections by index. The first pass puts back a paragraph symbol that the copy lost from the
 * second-to-last paragraph. The second pass restores header and footer linking and page layout
 * through the section factory. Any failure is logged with the full exception and rethrown as an
 * InvalidOperationException.
 */
using System;
using System.Linq;
using Telerik.Windows.Documents.Layout;
using Telerik.Windows.Documents.Model;
using Common;
using Common.Extensions;
using Common.TelerikExtensions;
using Data.Interfaces;
using EnsureThat;
using Prism.Logging;

namespace Data
{
    internal class RadDocumentFactory : IRadDocumentFactory
    {
        private readonly IRadSectionFactory _radSectionFactory;
        private readonly ILoggerFacade _logger;

        public RadDocumentFactory(IRadSectionFactory radSectionFactory, ILoggerFacade logger)
        {
            Ensure.That(radSectionFactory, nameof(radSectionFactory)).IsNotNull();
            Ensure.That(logger, nameof(logger)).IsNotNull();
            _radSectionFactory = radSectionFactory;
            _logger = logger;
        }

        public RadDocument Clone(RadDocument document)
        {
            Ensure.That(document, nameof(document)).IsNotNull();

            try
            {
                // Both synchronizing passes work on the finished copy, and the paragraph-symbol
                // pass runs first.
                var newRadDocument = (RadDocument) document.CreateDeepCopy();
                SynchronizeSections(document, newRadDocument, RestoreParagraphSymbolInSectionPenultimateParagraph);
                SynchronizeSections(document, newRadDocument, _radSectionFactory.RestoreProperties);
                return newRadDocument;
            }
            catch (Exception ex)
            {
                _logger.Error($"An exception during cloning of RadDocument : {ex}");
                // The thrown exception carries only a fixed message. The original exception's
                // details are in the log entry written just before it.
                throw new InvalidOperationException("Exception thrown during RadDocument.CreateDeepCopy().");
            }
        }

        private static void SynchronizeSections(RadDocument sourceDocument, RadDocument clonedDocument, Action<Section, Section> synchronizeSections)
        {
            // Zip pairs sections by position and stops at the shorter list. With 3 source sections
            // and 2 cloned ones, only the first 2 pairs are visited.
            var sectionsInfo = sourceDocument.Sections.Zip(clonedDocument.Sections, (ss, cs) => (ss, cs));
            foreach (var (sourceSection, clonedSection) in sectionsInfo)
            {
                synchronizeSections(sourceSection, clonedSection);
            }
        }

        private static void RestoreParagraphSymbolInSectionPenultimateParagraph(IBlockContainer sourceSection, IBlockContainer clonedSection)
        {
            var sourceSectionPenultimateParagraphLastSpan = TryGetSectionPenultimateParagraphLastSpan(sourceSection);
            var clonedSectionPenultimateParagraphLastSpan = TryGetSectionPenultimateParagraphLastSpan(clonedSection);

            var isSourceParagraphWithParagraphSymbol = sourceSectionPenultimateParagraphLastSpan?.DoesSpanEndWithParagraphSymbol() ?? false;
            // Returns unless the source span ends with a paragraph symbol and the cloned span
            // exists but doesn't. A missing cloned span counts as already ending with one, so
            // nothing is added.
            if (!isSourceParagraphWithParagraphSymbol || (clonedSectionPenultimateParagraphLastSpan?.DoesSpanEndWithParagraphSymbol() ?? true))
            {
                return;
            }
            ((Paragraph) clonedSectionPenultimateParagraphLastSpan.Parent).Inlines.AddToEnd(new Span(FormattingSymbolLayoutBox.ENTER));
        }

        private static Span TryGetSectionPenultimateParagraphLastSpan(IBlockContainer section)
        {
            var sectionPenultimateParagraph = TryGetSectionPenultimateParagraph(section);
            // Null when there is no such paragraph, when it has no inlines, or when its last
            // inline isn't a Span.
            return sectionPenultimateParagraph != null && sectionPenultimateParagraph.Inlines.Any()
                ? sectionPenultimateParagraph.Inlines.Last as Span
                : null;
        }

        private static Paragraph TryGetSectionPenultimateParagraph(IBlockContainer section)
        {
            // With 0 or 1 blocks there is no second-to-last block, so this returns null. Otherwise
            // it returns the block before the last, or null if that block is not a Paragraph.
            return section.Blocks.Count <= 1 ? null : section.Blocks.Last.PreviousSibling as Paragraph;
        }
    }
}

/*
 * Section helpers for appending a trailing paragraph, listing header and footer slots, and testing
 * how a section ends. Both end tests share DoesSectionEndWithParagraphSymbol. It checks that the
 * last block is a paragraph whose last inline is an empty span ending in a paragraph symbol. The
 * two tests differ only in the check passed in for the sibling before that span.
 */
using System.Collections.Generic;
using System.Linq;
using Telerik.Windows.Documents.Layout;
using Telerik.Windows.Documents.Model;

namespace Common.TelerikExtensions
{
    public static class SectionExtensions
    {
        /// <summary>
        /// Appends a new paragraph holding one span of the ENTER formatting symbol. AddAfter is
        /// anchored on the existing last block, so an empty section uses a plain Add instead.
        /// </summary>
        public static void AddSectionBreakToEnd(this Section section)
        {
            if (section.Blocks.Any())
            {
                section.Blocks.AddAfter(section.Blocks.Last, CreateBreakParagraph());
            }
            else
            {
                section.Blocks.Add(CreateBreakParagraph());
            }
        }

        public static IEnumerable<HeaderFooterBase> GetHeadersAndFooters(this Section section)
        {
            return GetHeaders(section).Concat<HeaderFooterBase>(GetFooters(section));
        }

        /// <summary>
        /// Always yields three entries in the order Default, First, Even. GetHeadersAndFooters
        /// lists these before the three footers in the same order.
        /// </summary>
        public static IEnumerable<Header> GetHeaders(this Section section)
        {
            return new[] {section.Headers.Default, section.Headers.First, section.Headers.Even};
        }

        public static IEnumerable<Footer> GetFooters(this Section section)
        {
            return new[] {section.Footers.Default, section.Footers.First, section.Footers.Even};
        }

        public static bool DoesSectionEndWithEmptyParagraph(this Section section)
        {
            return section.DoesSectionEndWithParagraphSymbol(IsParagraphSymbolBeforeSpan);
        }

        public static bool DoesSectionEndWithParagraphSymbolWithPrecedingAnnotationMarker(this Section section)
        {
            return section.DoesSectionEndWithParagraphSymbol(IsAnnotationMarkerBeforeSpan);
        }

        private static Paragraph CreateBreakParagraph()
        {
            var p = new Paragraph();
            p.Inlines.Add(new Span(FormattingSymbolLayoutBox.ENTER));
            return p;
        }

        // NB: weird logic in order not to repeat the get-down-to-span code
        private static bool DoesSectionEndWithParagraphSymbol(this Section section,
            System.Func<Span, bool> doesAdditionalCheckUsingLastSpanSatisfy)
        {
            if (!(section.Blocks.Last is Paragraph paragraph))
            {
                return false;
            }

            // The extra check runs only after the last inline is known to be a span.
            if (!(paragraph.Inlines.Last is Span span && doesAdditionalCheckUsingLastSpanSatisfy(span)))
            {
                return false;
            }

            return DoesSpanContainOnlyParagraphSymbol(span);
        }

        /// <summary>
        /// True when the preceding sibling is also a span ending in a paragraph symbol. An empty
        /// span that follows such a span is what DoesSectionEndWithEmptyParagraph looks for.
        /// </summary>
        private static bool IsParagraphSymbolBeforeSpan(Span span)
        {
            if (!(span.PreviousSibling is Span previousSpan))
            {
                return false;
            }

            return previousSpan.DoesSpanEndWithParagraphSymbol();
        }

        private static bool IsAnnotationMarkerBeforeSpan(Span span)
        {
            return span.PreviousSibling is AnnotationMarkerBase;
        }

        private static bool DoesSpanContainOnlyParagraphSymbol(Span span)
        {
            return span.DoesSpanEndWithParagraphSymbol() && span.Text == string.Empty;
        }
    }
}

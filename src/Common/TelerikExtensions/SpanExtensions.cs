/*
 * Tests a span's layout boxes for formatting symbols. Both results depend on the boxes that layout
 * has produced for the span.
 */
using System.Linq;
using Telerik.Windows.Documents.Layout;
using Telerik.Windows.Documents.Model;

namespace Common.TelerikExtensions
{
    public static class SpanExtensions
    {
        public static bool IsFormattingSymbolContainer(this Span span)
        {
            // True only for exactly one box that is a FormattingSymbolLayoutBox. Zero boxes or
            // several boxes give false.
            var layoutBoxes = span.GetAssociatedLayoutBoxes().ToList();

            if (layoutBoxes.Count != 1)
            {
                return false;
            }

            return layoutBoxes.Single() is FormattingSymbolLayoutBox;
        }

        public static bool DoesSpanEndWithParagraphSymbol(this Span span)
        {
            return span.LastLayoutBox is FormattingSymbolLayoutBox lastLayoutBox && lastLayoutBox.IsParagraphSymbol;
        }
    }
}

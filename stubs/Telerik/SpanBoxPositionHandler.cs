// Stands in for Telerik UI for WPF: the handler of a position that stands on a span, with the
// span's layout box.
using Telerik.Windows.Documents.Layout;

namespace Telerik.Windows.Documents
{
    public class SpanBoxPositionHandler : PositionHandler
    {
        private readonly DocumentPosition _position;

        public SpanBoxPositionHandler(DocumentPosition position) : base(position)
        {
            _position = position;
        }

        public SpanLayoutBox CurrentSpanBox => _position.GetCurrentSpanBox();
    }
}

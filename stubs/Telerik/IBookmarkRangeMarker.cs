// Stands in for Telerik UI for WPF: marks the start and the end of a bookmark range.
namespace Telerik.Windows.Documents.Model
{
    public interface IBookmarkRangeMarker
    {
    }
}

// Stands in for Telerik's GridViewNewRowPosition (Telerik.Windows.Controls.GridView): where a grid
// shows its new-row line.
namespace Telerik.Windows.Controls.GridView
{
    public enum GridViewNewRowPosition
    {
        None,
        Top
    }
}

/*
 * Chooses which scroll axis the synchronization behavior copies from the grid.
 */
namespace Controls.TableEditor.Behaviors
{
    internal enum ScrollViewerSynchronizationMode
    {
        Horizontal,
        Vertical
    }
}

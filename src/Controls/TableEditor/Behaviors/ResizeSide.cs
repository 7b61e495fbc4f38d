/*
 * Names the side, left or right, that a resize applies to.
 */
namespace Controls.TableEditor.Behaviors
{
    internal enum ResizeSide
    {
        Left,
        Right
    }
}

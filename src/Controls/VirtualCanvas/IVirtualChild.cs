/*
 * Contract for a canvas item that has bounds, a unique id, and a visual created or disposed on
 * demand.
 */
using System.Windows;
using System.Windows.Media;

namespace Controls.VirtualCanvas;

public interface IVirtualChild
{
    Rect Bounds { get; }

    string UniqueId { get; }

    UIElement Visual { get; }

    UIElement CreateVisual(VirtualCanvas parent);

    void DisposeVisual();
}

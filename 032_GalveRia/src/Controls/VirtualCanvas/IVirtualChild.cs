using System.Windows;
using System.Windows.Media;

namespace GalveRia.Controls.VirtualCanvas;

public interface IVirtualChild
{
    Rect Bounds { get; }

    string UniqueId { get; }

    UIElement Visual { get; }

    UIElement CreateVisual(VirtualCanvas parent);

    void DisposeVisual();
}

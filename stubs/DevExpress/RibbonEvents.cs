// Stands in for the DevExpress ribbon's and gallery's event arguments (DevExpress.Xpf.Ribbon,
// DevExpress.Xpf.Bars) that the application menu's code-behind handles.
using System.ComponentModel;
using System.Windows;

namespace DevExpress.Xpf.Ribbon
{
    public class RibbonPopupMenuShowingEventArgs : CancelEventArgs
    {
    }

    public class RibbonPropertyChangedEventArgs : RoutedEventArgs
    {
        public RibbonPropertyChangedEventArgs(object oldValue, object newValue)
        {
            OldValue = oldValue;
            NewValue = newValue;
        }

        public object OldValue { get; }

        public object NewValue { get; }
    }

    public delegate void RibbonPropertyChangedEventHandler(object sender, RibbonPropertyChangedEventArgs e);
}

namespace DevExpress.Xpf.Bars
{
    public class GalleryItem : FrameworkContentElement
    {
        public object Caption { get; set; }
    }

    public class GalleryItemEventArgs : RoutedEventArgs
    {
        public GalleryItemEventArgs(GalleryItem item)
        {
            Item = item;
        }

        public GalleryItem Item { get; }
    }
}

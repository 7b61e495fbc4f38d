// Stands in for Telerik UI for WPF (not served by any registry here): RadGalleryItem, an item of a
// ribbon gallery, as a plain WPF content control; callers read the Tag it carries.
using System.Windows.Controls;

namespace Telerik.Windows.Controls
{
    public class RadGalleryItem : ContentControl
    {
    }
}

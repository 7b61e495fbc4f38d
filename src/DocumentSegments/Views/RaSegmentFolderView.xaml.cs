/*
 * Code-behind for the segment folder view; construction only loads its XAML-defined content.
 */
using System.Windows.Controls;

namespace DocumentSegments.Views
{
    /// <summary>
    /// Interaction logic for RaSegmentFolderView.xaml.
    /// </summary>
    internal sealed partial class RaSegmentFolderView : UserControl
    {
        public RaSegmentFolderView()
        {
            this.InitializeComponent();
        }
    }
}

/*
 * Code-behind for the hierarchy root view; the constructor's only work is loading its XAML.
 */
using System.Windows.Controls;

namespace DocumentSegments.Views
{
    /// <summary>
    /// Interaction logic for RaSegmentHierarchyRootView.xaml.
    /// </summary>
    internal sealed partial class RaSegmentHierarchyRootView : UserControl
    {
        public RaSegmentHierarchyRootView()
        {
            this.InitializeComponent();
        }
    }
}

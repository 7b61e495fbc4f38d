/*
 * Code-behind for the hierarchy root edit view, whose constructor just loads the XAML-defined
 * content.
 */
using System.Windows.Controls;

namespace DocumentSegments.Views
{
    /// <summary>
    /// Interaction logic for RaSegmentHierarchyRootEditView.xaml.
    /// </summary>
    internal sealed partial class RaSegmentHierarchyRootEditView : UserControl
    {
        public RaSegmentHierarchyRootEditView()
        {
            this.InitializeComponent();
        }
    }
}

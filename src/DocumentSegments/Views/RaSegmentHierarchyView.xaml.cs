/*
 * Loads the hierarchy view, then gives its context menu the view's name scope, so names from the
 * view resolve inside the menu, which lies outside the visual tree. This must follow
 * InitializeComponent, which sets up the menu and the scope.
 */
using System.Windows;
using System.Windows.Controls;

namespace DocumentSegments.Views
{
    /// <summary>
    /// Interaction logic for RaSegmentHierarchyView.xaml.cs.
    /// </summary>
    internal sealed partial class RaSegmentHierarchyView : UserControl
    {
        public RaSegmentHierarchyView()
        {
            this.InitializeComponent();
            this.SetContextMenuNameScope();
        }

        private void SetContextMenuNameScope()
        {
            NameScope.SetNameScope(
                this.Menu,
                NameScope.GetNameScope(this));
        }
    }
}

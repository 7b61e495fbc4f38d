/*
 * A user control that hosts the taxonomy tree, keeps it sized to the control and opens its nodes
 * whenever the view model reports a new tree. When the DataContext becomes an
 * ExplorerPanelViewModel, the view hands it the tree and subscribes to ExplorerTreeChanged. Each
 * such change arms a one-shot handler on the tree's item container generator, which expands every
 * node once containers exist and then unsubscribes itself. A right mouse-down on any tree item
 * selects that item before other handlers see the press.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace GalveRia.ExplorerPanel
{
    /// <summary>
    /// Interaction logic for ExplorerPanelView.xaml
    /// </summary>
    public partial class ExplorerPanelView : UserControl
    {
        /// <summary>
        /// InitializeComponent must run first, because the virtualization call needs the named tree
        /// it creates. The class handler is registered for the tree item type as a whole, so it
        /// applies to every such item in the application, and it skips events already marked
        /// handled.
        /// </summary>
        public ExplorerPanelView()
        {
            InitializeComponent();

            // http://stackoverflow.com/questions/18158100/select-wpf-treeview-item-by-right-mouse-button-click-even-if-its-focused
            EventManager.RegisterClassHandler(typeof(Telerik.Windows.Controls.RadTreeViewItem), Mouse.MouseDownEvent, 
                new MouseButtonEventHandler(OnTreeViewItemMouseDown), false);

            Telerik.Windows.Controls.TreeView.TreeViewPanel.SetVirtualizationMode(this.ExplorerPanelView_TaxonomyTree, 
                Telerik.Windows.Controls.TreeView.VirtualizationMode.Standard);
        }
        
        /// <summary>
        /// MouseDown bubbles from the pressed item up through its parent items, and each is also a
        /// tree item. Marking the event handled stops the parent items' handlers from running, so
        /// only the item under the pointer is selected. Left and middle presses pass through
        /// untouched.
        /// </summary>
        public static void OnTreeViewItemMouseDown(object sender, MouseButtonEventArgs e)
        {
            Telerik.Windows.Controls.RadTreeViewItem treeViewItem = sender as Telerik.Windows.Controls.RadTreeViewItem;
            if (treeViewItem != null)
            {
                if (e.RightButton == MouseButtonState.Pressed)
                {
                    treeViewItem.IsSelected = true;
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Any other DataContext, including null, leaves the view unwired.
        /// </summary>
        private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            ExplorerPanelViewModel vm = this.DataContext as ExplorerPanelViewModel;
            if (vm != null)
            {
                vm.ExplorerTreeChanged += vm_ExplorerTreeChanged;
                vm.ExplorerRadTreeview = this.ExplorerPanelView_TaxonomyTree;                    
            }
        }
        
        /// <summary>
        /// The handler is added on every tree change. It removes itself after one expansion, so
        /// each change expands the tree once.
        /// </summary>
        void vm_ExplorerTreeChanged(object sender, System.EventArgs e)
        {
            ExplorerPanelView_TaxonomyTree.ItemContainerGenerator.StatusChanged += TaxonomyTreeItemContainerGenerator_StatusChanged;
        }
        
        void TaxonomyTreeItemContainerGenerator_StatusChanged(object sender, System.EventArgs e)
        {
            // The generator reports other states first, such as a generating state, so expansion
            // waits for ContainersGenerated.
            if (ExplorerPanelView_TaxonomyTree.ItemContainerGenerator.Status == System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
            {
                ExpandExplorerTree();
                ExplorerPanelView_TaxonomyTree.ItemContainerGenerator.StatusChanged -= TaxonomyTreeItemContainerGenerator_StatusChanged;
            }
        }

        /// <summary>
        /// A newly loaded hierarchy shows open, down to its reports.
        /// </summary>
        private void ExpandExplorerTree()
        {
            ExplorerPanelView_TaxonomyTree.ExpandAll();
        }

        
        private void UserControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            UpdateTaxonomyTreeSizes();
        }

        private void TaxonomyTree_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            UpdateTaxonomyTreeSizes();
        }

        private void UpdateTaxonomyTreeSizes()
        {
            // One pixel is taken off the height, so an ActualHeight of 300 gives a tree height of
            // 299. Values of zero or below are skipped, as happens before layout, so a negative or
            // zero size is never assigned.
            double desiredHeight = this.ActualHeight - 1;
            double desiredWidth = this.ActualWidth;
            if (desiredHeight > 0)
            {
                ExplorerPanelView_TaxonomyTree.Height = desiredHeight;
            }
            if (desiredWidth > 0)
            {
                ExplorerPanelView_TaxonomyTree.Width = desiredWidth;
            }
        }
        
    }
}

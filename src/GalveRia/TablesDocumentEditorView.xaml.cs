/*
 * Code-behind for the tables document editor view. When its DataContext changes, it unsubscribes
 * from the old view model's request to close the tables combo box and subscribes to the new one's.
 * On that request it closes the combo box's drop-down. It also cancels selection of tree items
 * that have children, so only items without children are selected in the tables tree.
 */
using System.Linq;
using System.Windows.Controls;
using Telerik.Windows;
using Telerik.Windows.Controls;

namespace GalveRia
{
    /// <summary>
    /// Interaction logic for TablesDocumentEditorView.xaml
    /// </summary>
    internal sealed partial class TablesDocumentEditorView : UserControl
    {
        public TablesDocumentEditorView()
        {
            InitializeComponent();

            // Sets the tree's virtualization mode to Standard.
            Telerik.Windows.Controls.TreeView.TreeViewPanel.SetVirtualizationMode(TablesTreeView, Telerik.Windows.Controls.TreeView.VirtualizationMode.Standard);
        }

        private void UserControl_DataContextChanged(object sender, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            // Unbinding the old value first keeps a replaced view model from still closing this
            // view's combo box.
            Unbind(e.OldValue);
            Bind(e.NewValue);
        }

        private void Bind(object viewModel)
        {
            TablesDocumentEditorViewModel vm = viewModel as TablesDocumentEditorViewModel;
            if (vm == null)
                return;

            vm.CloseTheTablesCombobox += vm_CloseTheTablesCombobox;
        }

        private void Unbind(object viewModel)
        {
            TablesDocumentEditorViewModel vm = viewModel as TablesDocumentEditorViewModel;
            if (vm == null)
                return;

            vm.CloseTheTablesCombobox -= vm_CloseTheTablesCombobox;
        }

        private void vm_CloseTheTablesCombobox(object sender, System.EventArgs e)
        {
            // KeepOpen is reset along with IsOpen, so the drop-down closes even when it was set to
            // stay open.
            TablesDocumentEditorViewTablesRadCombobox.KeepOpen = false;
            TablesDocumentEditorViewTablesRadCombobox.IsOpen = false;
        }

        private void TablesTreeView_PreviewSelected(object sender, RadRoutedEventArgs e)
        {
            var treeViewItem = e.OriginalSource as Data.TablesTreeItem;

            // Sources that are not tables tree items, and items without children, are left to
            // select normally.
            if (treeViewItem == null || !treeViewItem.Children.Any())
                return;

            // Marking the event handled stops the selection of an item that has children.
            treeViewItem.IsSelected = false;
            e.Handled = true;
        }
    }
}

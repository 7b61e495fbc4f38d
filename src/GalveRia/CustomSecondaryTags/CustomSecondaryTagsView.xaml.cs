/*
 * Code-behind for a WPF control that shows a Telerik tree view of tags and a tree-list view of
 * their properties. It keeps tree items expanded whenever item containers are generated, unless
 * the user has collapsed one. When the DataContext becomes a CustomSecondaryTagsViewModel, it
 * listens to three of that view model's events, which expand items or reset the collapse flag. It
 * also moves keyboard focus to the name text box in add or edit mode, waiting until the box is
 * visible if it is enabled while still hidden.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Telerik.Windows;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;

namespace GalveRia.CustomSecondaryTags
{
    /// <summary>
    /// Interaction logic for CustomSecondaryTagsView.xaml
    /// </summary>
    public partial class CustomSecondaryTagsView : UserControl
    {
        /// <summary>
        /// Set when the name box becomes enabled while hidden, so focus is applied on the next
        /// visibility change instead.
        /// </summary>
        bool _visibleChangedFocus = false;

        /// <summary>
        /// Set by a user collapse in the tree; while true, newly generated containers are not
        /// re-expanded. Only the view model's SetIsCollapsedToFalse event clears it.
        /// </summary>
        bool isCollapsed = false;

        public CustomSecondaryTagsView()
        {
            InitializeComponent();
            // Expansion must wait for StatusChanged because items have no RadTreeViewItem
            // containers to expand until generation runs.
            CustomSecondaryTagsView_RadTreeView.ItemContainerGenerator.StatusChanged += ItemContainerGenerator_StatusChanged;
        }

        private void ItemContainerGenerator_StatusChanged(object sender, EventArgs e)
        {
            // Acts only once generation has finished and a CustomSecondaryTagsViewModel is
            // attached; other status changes are ignored.
            if (CustomSecondaryTagsView_RadTreeView.ItemContainerGenerator.Status == System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated
                && DataContext is CustomSecondaryTagsViewModel)
            {
                {
                    foreach (var item in CustomSecondaryTagsView_RadTreeView.Items)
                    {
                        // Items whose container cannot be found return null and are skipped.
                        RadTreeViewItem treeViewItem = CustomSecondaryTagsView_RadTreeView.ContainerFromItemRecursive(item);
                        if (treeViewItem != null && isCollapsed == false)
                        {
                            treeViewItem.IsExpanded = true;
                        }
                    }
                }
            }
        }

        private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (DataContext is CustomSecondaryTagsViewModel vm)
            {
                // A handler is added for each view model assigned as DataContext.
                vm.SetIsCollapsedToFalse += vm_SetIsCollapsedToFalse;
                vm.ExpandSelectedItem += vm_ExpandItems;
                vm.ExpandTaxonomyHierarchy += vm_ExpandTaxonomyHierarchy;
            }
        }

        void vm_SetIsCollapsedToFalse(object sender, EventArgs e)
        {
            isCollapsed = false;
        }

        void vm_ExpandTaxonomyHierarchy(object sender, EventArgs e)
        {
            CustomSecondaryTagsView_RadTreeView.ExpandAll();
        }

        void vm_ExpandItems(object sender, EventArgs e)
        {
            CustomSecondaryTagsView_Properties_RadTreeListView.ExpandAllHierarchyItems();

            // Only cells realized at this moment are changed; each receives its column's
            // IsReadOnly value, so cells in read-only columns become tab stops and cells in
            // editable columns do not.
            CustomSecondaryTagsView_Properties_RadTreeListView.ChildrenOfType<GridViewCell>()
                .ToList()
                .ForEach(cell => KeyboardNavigation.SetIsTabStop(cell, cell.Column.IsReadOnly));
        }

        private void CustomSecondaryTagsView_Properties_NameTextBox_IsEnabledChanged(
            object sender,
            DependencyPropertyChangedEventArgs e)
        {
            // The box can become enabled before it is shown, and focus would not land on a hidden
            // element, so the focus call is deferred.
            if (CustomSecondaryTagsView_Properties_NameTextBox.IsVisible == false)
            {
                _visibleChangedFocus = true;
            }
            else
            {
                 SetFocusToNameTextBox();
            }
        }

        private void CustomSecondaryTagsView_Properties_NameTextBox_IsVisibleChanged(
            object sender,
            DependencyPropertyChangedEventArgs e)
        {
            if (_visibleChangedFocus)
            {
                SetFocusToNameTextBox();
                // Cleared after use so later visibility changes do not pull focus back.
                _visibleChangedFocus = false;
            }
        }

        private void SetFocusToNameTextBox()
        {
            if (DataContext is CustomSecondaryTagsViewModel viewModel)
            {
                // Focus goes to the box only in add or edit mode.
                if (viewModel.InAddMode || viewModel.InEditMode)
                {
                    Keyboard.Focus(CustomSecondaryTagsView_Properties_NameTextBox);
                }

                if (viewModel.InEditMode)
                {
                    // In edit mode the existing name is also selected, so typing replaces it.
                    CustomSecondaryTagsView_Properties_NameTextBox.SelectAll();
                }
            }
        }

        private void CustomSecondaryTagsView_RadTreeView_PreviewCollapsed(object sender, RadRoutedEventArgs e)
        {
            (e.OriginalSource as RadTreeViewItem).IsExpanded = false;
            // Blocks the automatic re-expansion in ItemContainerGenerator_StatusChanged.
            isCollapsed = true;
        }
    }
}

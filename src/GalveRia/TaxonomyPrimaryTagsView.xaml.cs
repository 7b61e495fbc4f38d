/*
 * Code-behind for a WPF user control that shows taxonomy nodes in two Telerik tree views, a core
 * tree and an extension tree, along with a search box. Every tree operation targets whichever of
 * the two is currently visible. When the DataContext becomes a TaxonomyViewModel, the control
 * subscribes to that view model's events and answers them by expanding, collapsing, selecting or
 * focusing. After a tree change it waits for the item containers to be generated, then expands the
 * first root and marks the usage indicators of the selected node's ancestors. Dragging from the
 * core tree carries a drag item built from the selected node.
 */
using Data;
using GalveRia.PrimaryTagsHierarchyPane.Services;
using TaxonomyData;
using TaxonomyData.Enums;
using GalveRia.UIControls;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Threading;
using Kent.Boogaart.HelperTrinity.Extensions;
using CommonServiceLocator;
using Unity;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.TreeView;
using Telerik.Windows.DragDrop;


namespace GalveRia
{
    public partial class TaxonomyPrimaryTagsView 
    {
        /// <summary>
        /// Resolved from the Unity container in the constructor. TryCreate turns the selected node
        /// into a drag item, or null when there is nothing to drag.
        /// </summary>
        private readonly IDraggedPrimaryTagFactory _draggedPrimaryTagFactory;
        /// <summary>
        /// Set only when the DataContext becomes a TaxonomyViewModel, so every handler that uses it
        /// first checks for null.
        /// </summary>
        private TaxonomyViewModel _tvm;

        public event EventHandler<EventArgs> TaxonomyViewerUpdated;
        public event EventHandler<EventArgs> SetTaxonomyNodeAsFocus;

        internal double PrimaryTreeViewHeight => TaxonomyView_PrimaryTagsGrid.ActualHeight;

        public bool EnableSizeBinding { get; set; }

        public TaxonomyPrimaryTagsView()
        {
            EnableSizeBinding = true;

            InitializeComponent();

            // The final true means these handlers run even for events another handler already
            // marked handled. Only the core tree gets drag handlers.
            DragDropManager.AddDragInitializeHandler(TaxonomyView_CoreTaxonomyTree, OnDragInitialize, true);
            DragDropManager.AddDragOverHandler(TaxonomyView_CoreTaxonomyTree, OnDragOver, true);

            var unity = ServiceLocator.Current.GetInstance<IUnityContainer>();
            _draggedPrimaryTagFactory = unity.Resolve<IDraggedPrimaryTagFactory>();

            // Under Standard virtualization, containers exist only for realized items. That is why
            // the expand and indicator code accepts a missing container and returns early.
            TreeViewPanel.SetVirtualizationMode(TaxonomyView_CoreTaxonomyTree, Telerik.Windows.Controls.TreeView.VirtualizationMode.Standard);
            TreeViewPanel.SetVirtualizationMode(TaxonomyView_ExtensionTaxonomyTree, Telerik.Windows.Controls.TreeView.VirtualizationMode.Standard);
        }

        /// <summary>
        /// On a right-click, this selects the item under the mouse so a context menu acts on it,
        /// and marks the event handled.
        /// </summary>
        public static void OnTreeViewItemMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (sender is RadTreeViewItem treeViewItem && e.RightButton == MouseButtonState.Pressed)
            {
                treeViewItem.IsSelected = true;
                e.Handled = true;
            }
        }

        private void SetSearchText(string textToSearch)
        {
            if (!string.IsNullOrEmpty(textToSearch))
            {
                // The text is cleared before being set, so Text changes even when the same search
                // text is applied again.
                TaxonomyView_searchTextBox.Text = string.Empty;
                TaxonomyView_searchTextBox.InputMode = UIControls.InputMode.Alpha;
                TaxonomyView_searchTextBox.Text = textToSearch;
            }
            else
            {
                TaxonomyView_searchTextBox.Text = string.Empty;
                TaxonomyView_searchTextBox.InputMode = UIControls.InputMode.None;
                TaxonomyView_searchTextBox.Text = string.Empty;
            }
        }

        private void SetFocusOnSearchBox()
        {
            // Invoke blocks until the work runs at Loaded priority, after pending layout. It then
            // raises TaxonomyViewerUpdated, which this control handles itself by focusing the
            // search box.
            Dispatcher.Invoke(() =>
            {
                TaxonomyTreeItemContainerGenerator_StatusChanged(this, null);
                TaxonomyViewerUpdated?.Raise(this, new EventArgs());
            }, DispatcherPriority.Loaded);
        }

        /// <summary>
        /// Called by the generator's StatusChanged and also directly with null. It acts only once
        /// containers are generated and then unsubscribes, so the subscription made in
        /// vm_TaxonomyTreeViewChanged fires once. Until then it stays subscribed and retries on the
        /// next status change.
        /// </summary>
        private void TaxonomyTreeItemContainerGenerator_StatusChanged(object sender, EventArgs e)
        {
            var tree = GetVisibleTreeView();
            if (tree.ItemContainerGenerator.Status == GeneratorStatus.ContainersGenerated)
            {
                ExpandThePrimaryTagsTree();
                SetAllParentUsageIndicatorsCall();
                tree.ItemContainerGenerator.StatusChanged -= TaxonomyTreeItemContainerGenerator_StatusChanged;
            }
        }

        public void ExpandThePrimaryTagsTree()
        {
            var tree = GetVisibleTreeView();
            // Only the first root item is expanded, and only if its container has been realized.
            if (tree?.Items == null || tree.Items.Count == 0)
            {
                return;
            }

            // A direct cast, so a first item that is not a TaxonomyNode throws here.
            var node = (TaxonomyNode) tree.Items[0];
            if (!(tree.ItemContainerGenerator.ContainerFromItem(node) is RadTreeViewItem item))
            {
                return;
            }

            item.IsExpanded = true;
        }

        public void UpdateTaxonomyTree()
        {
            TaxonomyTreeItemContainerGenerator_StatusChanged(this, null);
        }

        public void ForceLayoutUpdate()
        {
        }

        private void SetFocusOnTaxonomyNode()
        {
            Dispatcher.Invoke(() =>
            {
                UpdateTaxonomyTree();
                SetTaxonomyNodeAsFocus?.Raise(this, new EventArgs());
            }, DispatcherPriority.Loaded);
        }

        private void CollapseTaxonomyNodes()
        {
            // The search text is cleared before the collapse, so search state and the tree are
            // reset together.
            TaxonomyView_searchTextBox.Text = string.Empty;
            GetVisibleTreeView().CollapseAll();
        }

        private void UpdateTaxonomyTreeSizes()
        {
            var tree = GetVisibleTreeView();

            // The tree gets whatever height remains after the search grid, the modes grid and one
            // extra unit. For example, ActualHeight 500 with grids of 30 and 40 gives 429. A
            // result of zero or less leaves the height unchanged.
            var height = ActualHeight - (1 +
                                         TaxonomyView_PrimaryTagsAccordionItem_SearchGrid.ActualHeight +
                                         TaxonomyView_PrimaryTags_TaxonomyModesGrid.ActualHeight);

            var width = ActualWidth;

            if (height > 0)
            {
                tree.Height = height;
            }

            // The negated comparison also returns when the width is NaN.
            if (!(width > 0))
            {
                return;
            }

            TaxonomyView_PrimaryTagsAccordionItem_SearchGrid.Width = width;
            TaxonomyView_PrimaryTags_TaxonomyModesGrid.Width = width;
            tree.Width = width;
        }

        private void OnDragInitialize(object sender, DragInitializeEventArgs e)
        {
            if (e.OriginalSource == null)
            {
                return;
            }

            // Effects are allowed before the factory call, so a node the factory rejects starts a
            // drag with no payload.
            e.AllowedEffects = DragDropEffects.All;

            var item = _draggedPrimaryTagFactory.TryCreate(((RadTreeView) sender).SelectedItem as TaxonomyNode);

            if (item == null)
            {
                return;
            }

            var payload = DragDropPayloadManager.GeneratePayload(null);
            payload.SetData(TaxonomyViewDragItem.Key, item);
            e.Data = payload;
            e.DragVisual = new ContentControl
            {
                Content = item,
                ContentTemplate = Application.Current.Resources["TVDragTemplate"] as DataTemplate
            };

            // The drag visual uses the application resource TVDragTemplate and sits 16 units right
            // of and below the point where the drag started.
            e.DragVisualOffset = e.RelativeStartPoint + new Vector(16, 16);
        }

        private static void OnDragOver(object sender, Telerik.Windows.DragDrop.DragEventArgs e)
        {
            // Each time a drag passes over the tree, the cue text and action on the dragged item
            // are reset, and the effect is forced to Copy.
            if (DragDropPayloadManager.GetDataFromObject(e.Data, TaxonomyViewDragItem.Key) is TaxonomyViewDragItem item)
            {
                item.DragCueText = string.Empty;
                item.DragCueAction = TaxonomyViewDragCueAction.NotSet;
            }

            e.Effects = DragDropEffects.Copy;
            e.Handled = true;
        }

        private void SelectAddress(object sender, RoutedEventArgs e)
        {
            if (sender is TextBox textBox)
            {
                textBox.SelectAll();
            }
        }

        /// <summary>
        /// Works together with SelectAddress. The first click on an unfocused text box is swallowed
        /// and focus is set directly, so the focus handler's SelectAll is not undone by the click
        /// placing a caret.
        /// </summary>
        private void SelectivelyIgnoreMouseButton(object sender, MouseButtonEventArgs e)
        {
            if (sender is TextBox textBox && !textBox.IsKeyboardFocusWithin)
            {
                e.Handled = true;
                textBox.Focus();
            }
        }

        private void SearchTextBox_Search(object sender, RoutedEventArgs e)
        {
            if (_tvm == null)
            {
                return;
            }
            // The box's text is pushed into the view model before SearchCommand runs, so the
            // command searches the current text.
            _tvm.SearchText = (TaxonomyView_searchTextBox.Text);
            _tvm.SearchCommand.Execute(null);
        }

        private void SearchTextBox_Clear(object sender, RoutedEventArgs e)
        {
            if (_tvm == null)
            {
                return;
            }
            _tvm.ClearCommand.Execute(null);
        }

        private void TaxonomyTree_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            UpdateTaxonomyTreeSizes();
        }

        private void TaxonomyTree_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            // The context menu is suppressed when the visible tree has no selected item.
            if (GetVisibleTreeView().SelectedItem != null)
            {
                return;
            }

            e.Handled = true;
        }

        private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue is TaxonomyViewModel vm)
            {
                _tvm = vm;
                _tvm.TaxonomyTreeViewChanged += vm_TaxonomyTreeViewChanged;
                // Focus requests from the view model pass through this control's own
                // TaxonomyViewerUpdated and SetTaxonomyNodeAsFocus events. Those events end up
                // focusing the search box or the tree.
                _tvm.FocusSearchBox += (a, b) => { SetFocusOnSearchBox(); };
                TaxonomyViewerUpdated += TaxonomyView_TaxonomyViewerUpdated;
                _tvm.FocusToTaxonomyNode += (a, b) => { SetFocusOnTaxonomyNode(); };
                SetTaxonomyNodeAsFocus += TaxonomyView_SetTaxonomyNodeAsFocus;
                _tvm.ExpandToPrimaryTreeNode += vm_MoveSearchFound;
                _tvm.CollapseTaxonomyNodes += (a, b) => { CollapseTaxonomyNodes(); };
                // vm.SearchText is read when the event is raised, not when the handler is
                // subscribed.
                _tvm.SetSearchText += (a, b) => { SetSearchText(vm.SearchText); };
                _tvm.ExpandAllFromHere += vm_ExpandAllFromHere;
                _tvm.CollapseAllFromHere += vm_CollapseAllFromHere;
                _tvm.CollapseAllTaxonomy += vm_CollapseAllTaxonomy;
            }
        }

        /// <summary>
        /// Walks upward from the given container. While none of a container's children reports a
        /// used tag or used child, that container's node is set to Used and the walk moves to its
        /// parent. It stops at a null container or at one whose item is not a TaxonomyNode.
        /// </summary>
        public void GetAndSetTheParentIndicatorIfItsChildrenAreNotUsed(RadTreeViewItem parent)
        {
            if (parent != null)
            {
                var children = parent.Items.Cast<TaxonomyNode>().ToList();

                if (!children.Any(tn => tn.TagState.IsTagOrChildNodeUsed()))
                {
                    if (parent.Item is TaxonomyNode taxonomyNode)
                    {
                        taxonomyNode.TagState = TagUsageIndicator.Used;
                        GetAndSetTheParentIndicatorIfItsChildrenAreNotUsed(parent.ParentItem);
                    }
                }
            }
        }

        /// <summary>
        /// Syncs the tree's selection to the view model's SelectedNode, then marks every ancestor
        /// of the selected container ChildNodeUsed. It does nothing when the selection has no
        /// parent container. When the parent container has no item, it proceeds only if the
        /// selected node itself is Used.
        /// </summary>
        public void SetAllParentUsageIndicatorsCall()
        {
            var tree = GetVisibleTreeView();

            if (_tvm == null)
            {
                return;
            }

            if (_tvm.SelectedNode != null)
            {
                tree.SelectedItem = _tvm.SelectedNode;
            }

            if (tree.SelectedContainer?.ParentItem == null)
            {
                return;
            }

            if (tree.SelectedContainer.ParentItem.Item == null)
            {
                if (_tvm.SelectedNode == null || _tvm.SelectedNode.TagState != TagUsageIndicator.Used)
                {
                    return;
                }
            }

            GetAndSetTheParentIndicator(tree.SelectedContainer.ParentItem, TagUsageIndicator.ChildNodeUsed);
        }

        private void GetAndSetTheParentIndicator(RadTreeViewItem parent, TagUsageIndicator val)
        {
            if (parent != null)
            {
                if (parent.Item is TaxonomyNode node)
                {
                    node.TagState = val;
                    // The value just assigned is passed up unchanged, so every ancestor receives
                    // the same indicator. The walk stops at the first ancestor without a
                    // TaxonomyNode item.
                    GetAndSetTheParentIndicator(parent.ParentItem, node.TagState);
                }
            }
        }

        private void vm_CollapseAllFromHere(object sender, EventArgs e)
        {
            var treeView = GetVisibleTreeView();

            if (treeView.SelectedContainer == null)
            {
                return;
            }

            // ExpandAllFromHere and CollapseAllFromHere act on the selected container's subtree
            // and do nothing without a selection.
            treeView.SelectedContainer.CollapseAll();
        }

        private void vm_CollapseAllTaxonomy(object sender, EventArgs e)
        {
            GetVisibleTreeView().CollapseAll();
            // The collapse reruns the generator check so the first root is expanded again once
            // containers exist.
            UpdateTaxonomyTree();
        }

        private void vm_ExpandAllFromHere(object sender, EventArgs e)
        {
            var tree = GetVisibleTreeView();

            if (tree.SelectedContainer == null)
            {
                return;
            }

            tree.SelectedContainer.ExpandAll();
        }

        private void vm_MoveSearchFound(object sender, ExpandToPrimaryTreeNodeEventArgs e)
        {
            var tree = GetVisibleTreeView();

            // Bringing the path into view first realizes the containers along it, so GetItemByPath
            // can find the target under virtualization.
            tree.BringPathIntoView(e.path);
            var item = tree.GetItemByPath(e.path);

            if (item == null)
            {
                return;
            }

            item.Focus();
            item.IsSelected = true;
        }

        private void TaxonomyView_SetTaxonomyNodeAsFocus(object sender, EventArgs e)
        {
            GetVisibleTreeView().Focus();
        }

        private void vm_TaxonomyTreeViewChanged(object sender, TaxonomyTreeViewChangedEventArgs e)
        {
            Dispatcher.Invoke(() =>
            {
                var treeView = GetVisibleTreeView();

                // The one-shot StatusChanged handler is subscribed before the refresh so it
                // catches the regeneration of containers.
                treeView.ItemContainerGenerator.StatusChanged += TaxonomyTreeItemContainerGenerator_StatusChanged;

                // ChildrenOfType searches the visual tree, so only nodes with realized containers
                // are notified.
                treeView.ChildrenOfType<RadTreeViewItem>().ToList().ForEach(item =>
                {
                    if (item.DataContext is TaxonomyNode taxonomyNode)
                    {
                        taxonomyNode.NotifyStatusChanged();
                    }
                });
            });
        }

        private void TaxonomyView_TaxonomyViewerUpdated(object sender, EventArgs e)
        {
            TaxonomyView_searchTextBox.Focus();
            // Keyboard.Focus is called as well as Focus, so the box also gets keyboard focus
            // before its text is selected.
            Keyboard.Focus(TaxonomyView_searchTextBox);
            TaxonomyView_searchTextBox.SelectAll();
        }

        private void UserControl_SizeChanged(object sender, SizeChangedEventArgs _)
        {
            UpdateTaxonomyTreeSizes();
        }

        private void OnTaxonomyHierarchyViewChanged(object sender, RoutedEventArgs _)
        {
            UpdateTaxonomyTreeSizes();
        }

        private RadTreeView GetVisibleTreeView()
        {
            // Falls back to the extension tree whenever the core tree is not visible, even if the
            // extension tree is not visible either.
            return TaxonomyView_CoreTaxonomyTree.IsVisible ? TaxonomyView_CoreTaxonomyTree : TaxonomyView_ExtensionTaxonomyTree;
        }
    }
}

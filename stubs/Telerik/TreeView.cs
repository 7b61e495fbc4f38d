// Stands in for Telerik UI for WPF (not served by any registry here): RadTreeView on top of the
// WPF TreeView, with a settable SelectedItem, the events the parts handle, path lookup, and, when
// IsDragDropEnabled, the drag of its own items through the DragDropManager stand-in.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Telerik.Windows.Controls.TreeView;

namespace Telerik.Windows.Controls.TreeView
{
    public enum VirtualizationMode
    {
        None,
        Standard,
        Recycling,
        Hierarchical
    }

    [Flags]
    public enum DropAction
    {
        None = 0,
        Move = 1,
        Copy = 2,
        Link = 4
    }

    /// <summary>What a drag inside a tree carries: where it would drop and what it drags.</summary>
    public class TreeViewDragDropOptions
    {
        public const string Key = "TreeViewDragDropOptions";

        public RadTreeViewItem DropTargetItem { get; set; }
        public RadTreeView DropTargetTree { get; set; }
        public RadTreeViewItem DragSourceItem { get; set; }
        public DropAction DropAction { get; set; }
        public DropPosition DropPosition { get; set; }
        public IEnumerable<object> DraggedItems { get; set; }
        public FrameworkElement DragVisual { get; set; }

        public void UpdateDragVisual()
        {
            if (DragVisual is TreeViewDragVisual visual)
            {
                visual.DropPosition = DropPosition;
                visual.IsDropPossible = DropAction != DropAction.None;
            }
        }
    }

    public class TreeViewDragVisual : ContentControl
    {
        public string DropActionText { get; set; }
        public DropPosition DropPosition { get; set; }
        public bool IsDropPossible { get; set; }
    }

    public class TreeViewPanel : VirtualizingStackPanel
    {
        public static void SetVirtualizationMode(DependencyObject element, VirtualizationMode mode)
        {
            VirtualizingPanel.SetIsVirtualizing(element, mode != VirtualizationMode.None);
            VirtualizingPanel.SetVirtualizationMode(element, mode == VirtualizationMode.Recycling
                ? System.Windows.Controls.VirtualizationMode.Recycling
                : System.Windows.Controls.VirtualizationMode.Standard);
        }

        public static VirtualizationMode GetVirtualizationMode(DependencyObject element)
        {
            if (!VirtualizingPanel.GetIsVirtualizing(element)) return VirtualizationMode.None;
            return VirtualizingPanel.GetVirtualizationMode(element) == System.Windows.Controls.VirtualizationMode.Recycling
                ? VirtualizationMode.Recycling
                : VirtualizationMode.Standard;
        }
    }
}

namespace Telerik.Windows.Controls
{
    public enum DropPosition
    {
        Before,
        Inside,
        After,
        None
    }

    public class RadTreeViewItemPreparedEventArgs : EventArgs
    {
        public RadTreeViewItemPreparedEventArgs(RadTreeViewItem preparedItem)
        {
            PreparedItem = preparedItem;
        }

        public RadTreeViewItem PreparedItem { get; }
    }

    public class RadTreeViewItemEditedEventArgs : RadRoutedEventArgs
    {
        public RadTreeViewItemEditedEventArgs(object newValue, object oldValue, RoutedEvent routedEvent, object source)
            : base(routedEvent, source)
        {
            NewValue = newValue;
            OldValue = oldValue;
        }

        public object NewValue { get; }
        public object OldValue { get; }
    }

    /// <summary>A WPF tree view whose SelectedItem can be set (and bound two-way), and which raises
    /// the Telerik selection, click, collapse, preparation and edit events.</summary>
    public class RadTreeView : System.Windows.Controls.TreeView
    {
        /// <summary>
        /// This SelectedItem hides the WPF one. OnSelectedItemChanged copies the base value into it
        /// while _syncing is set, so the property callback doesn't select again. A value set from
        /// outside selects its container only when that container is already realised.
        /// </summary>
        public static new readonly DependencyProperty SelectedItemProperty =
            DependencyProperty.Register("SelectedItem", typeof(object), typeof(RadTreeView),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnSelectedItemChanged));

        public static readonly DependencyProperty SelectedContainerProperty =
            DependencyProperty.Register("SelectedContainer", typeof(RadTreeViewItem), typeof(RadTreeView));

        public static readonly DependencyProperty IsVirtualizingProperty =
            DependencyProperty.Register("IsVirtualizing", typeof(bool), typeof(RadTreeView), new PropertyMetadata(false, OnIsVirtualizingChanged));

        public static readonly DependencyProperty IsEditableProperty =
            DependencyProperty.Register("IsEditable", typeof(bool), typeof(RadTreeView));

        public static readonly DependencyProperty ItemEditTemplateSelectorProperty =
            DependencyProperty.Register("ItemEditTemplateSelector", typeof(DataTemplateSelector), typeof(RadTreeView));

        public static readonly DependencyProperty IsDragDropEnabledProperty =
            DependencyProperty.Register("IsDragDropEnabled", typeof(bool), typeof(RadTreeView), new PropertyMetadata(false, OnIsDragDropEnabledChanged));

        /// <summary>
        /// In this stub the value is only stored and no connecting lines are drawn, unlike
        /// Telerik's tree.
        /// </summary>
        public static readonly DependencyProperty IsLineEnabledProperty =
            DependencyProperty.Register("IsLineEnabled", typeof(bool), typeof(RadTreeView));

        public static readonly DependencyProperty PathSeparatorProperty =
            DependencyProperty.Register("PathSeparator", typeof(string), typeof(RadTreeView), new PropertyMetadata("\\"));

        public static readonly RoutedEvent SelectionChangedEvent =
            EventManager.RegisterRoutedEvent("SelectionChanged", RoutingStrategy.Bubble, typeof(SelectionChangedEventHandler), typeof(RadTreeView));

        public static readonly RoutedEvent SelectedEvent =
            EventManager.RegisterRoutedEvent("Selected", RoutingStrategy.Bubble, typeof(RadRoutedEventHandler), typeof(RadTreeView));

        public static readonly RoutedEvent PreviewSelectedEvent =
            EventManager.RegisterRoutedEvent("PreviewSelected", RoutingStrategy.Tunnel, typeof(RadRoutedEventHandler), typeof(RadTreeView));

        public static readonly RoutedEvent ItemClickEvent =
            EventManager.RegisterRoutedEvent("ItemClick", RoutingStrategy.Bubble, typeof(RadRoutedEventHandler), typeof(RadTreeView));

        public static readonly RoutedEvent PreviewCollapsedEvent =
            EventManager.RegisterRoutedEvent("PreviewCollapsed", RoutingStrategy.Tunnel, typeof(RadRoutedEventHandler), typeof(RadTreeView));

        public static readonly RoutedEvent EditStartedEvent =
            EventManager.RegisterRoutedEvent("EditStarted", RoutingStrategy.Bubble, typeof(EventHandler<RadTreeViewItemEditedEventArgs>), typeof(RadTreeView));

        public static readonly RoutedEvent EditedEvent =
            EventManager.RegisterRoutedEvent("Edited", RoutingStrategy.Bubble, typeof(EventHandler<RadTreeViewItemEditedEventArgs>), typeof(RadTreeView));

        private bool _syncing;

        public event SelectionChangedEventHandler SelectionChanged
        {
            add { AddHandler(SelectionChangedEvent, value); }
            remove { RemoveHandler(SelectionChangedEvent, value); }
        }

        public event RadRoutedEventHandler Selected
        {
            add { AddHandler(SelectedEvent, value); }
            remove { RemoveHandler(SelectedEvent, value); }
        }

        public event RadRoutedEventHandler PreviewSelected
        {
            add { AddHandler(PreviewSelectedEvent, value); }
            remove { RemoveHandler(PreviewSelectedEvent, value); }
        }

        public event RadRoutedEventHandler ItemClick
        {
            add { AddHandler(ItemClickEvent, value); }
            remove { RemoveHandler(ItemClickEvent, value); }
        }

        public event RadRoutedEventHandler PreviewCollapsed
        {
            add { AddHandler(PreviewCollapsedEvent, value); }
            remove { RemoveHandler(PreviewCollapsedEvent, value); }
        }

        public event EventHandler<RadTreeViewItemEditedEventArgs> EditStarted
        {
            add { AddHandler(EditStartedEvent, value); }
            remove { RemoveHandler(EditStartedEvent, value); }
        }

        public event EventHandler<RadTreeViewItemEditedEventArgs> Edited
        {
            add { AddHandler(EditedEvent, value); }
            remove { RemoveHandler(EditedEvent, value); }
        }

        public event EventHandler<RadTreeViewItemPreparedEventArgs> ItemPrepared;

        public new object SelectedItem
        {
            get { return GetValue(SelectedItemProperty); }
            set { SetValue(SelectedItemProperty, value); }
        }

        public RadTreeViewItem SelectedContainer
        {
            get { return (RadTreeViewItem)GetValue(SelectedContainerProperty); }
            set { SetValue(SelectedContainerProperty, value); }
        }

        public bool IsVirtualizing
        {
            get { return (bool)GetValue(IsVirtualizingProperty); }
            set { SetValue(IsVirtualizingProperty, value); }
        }

        public bool IsEditable
        {
            get { return (bool)GetValue(IsEditableProperty); }
            set { SetValue(IsEditableProperty, value); }
        }

        /// <summary>Picks the template an item shows while it is edited (F2 starts, Enter or leaving
        /// the item commits, Esc cancels).</summary>
        public DataTemplateSelector ItemEditTemplateSelector
        {
            get { return (DataTemplateSelector)GetValue(ItemEditTemplateSelectorProperty); }
            set { SetValue(ItemEditTemplateSelectorProperty, value); }
        }

        public bool IsDragDropEnabled
        {
            get { return (bool)GetValue(IsDragDropEnabledProperty); }
            set { SetValue(IsDragDropEnabledProperty, value); }
        }

        public bool IsLineEnabled
        {
            get { return (bool)GetValue(IsLineEnabledProperty); }
            set { SetValue(IsLineEnabledProperty, value); }
        }

        public string PathSeparator
        {
            get { return (string)GetValue(PathSeparatorProperty); }
            set { SetValue(PathSeparatorProperty, value); }
        }

        public void ExpandAll() => SetExpanded(this, true);

        /// <summary>Expands the item at the path and the items on the way to it.</summary>
        public void ExpandItemByPath(string path)
        {
            var item = GetItemByPath(path);
            if (item != null) item.IsExpanded = true;
        }

        /// <summary>Expands the way to the item at the path and brings it into view.</summary>
        public void BringPathIntoView(string path) => GetItemByPath(path)?.BringIntoView();

        public void CollapseAll() => SetExpanded(this, false);

        /// <summary>The container of an item at any depth, realising the containers on the way.</summary>
        public RadTreeViewItem ContainerFromItemRecursive(object item) => FindContainer(this, item);

        /// <summary>The container at a path of item texts (TextSearch.TextPath, else the item's text)
        /// joined by PathSeparator; each level on the way is expanded.</summary>
        public RadTreeViewItem GetItemByPath(string path)
        {
            if (string.IsNullOrEmpty(path)) return null;
            ItemsControl level = this;
            RadTreeViewItem found = null;
            foreach (var part in path.Split(new[] { PathSeparator }, StringSplitOptions.None))
            {
                if (level == null) return null;
                if (level is RadTreeViewItem parent && !parent.IsExpanded)
                {
                    parent.IsExpanded = true;
                }
                level.UpdateLayout();
                var item = level.Items.Cast<object>().FirstOrDefault(i => TextOf(i) == part);
                if (item == null) return null;
                found = level.ItemContainerGenerator.ContainerFromItem(item) as RadTreeViewItem;
                level = found;
            }
            return found;
        }

        internal void RaiseItemPrepared(RadTreeViewItem item) => ItemPrepared?.Invoke(this, new RadTreeViewItemPreparedEventArgs(item));

        protected override DependencyObject GetContainerForItemOverride() => new RadTreeViewItem();

        protected override bool IsItemItsOwnContainerOverride(object item) => item is RadTreeViewItem;

        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            base.PrepareContainerForItemOverride(element, item);
            RaiseItemPrepared((RadTreeViewItem)element);
        }

        protected override void OnSelectedItemChanged(RoutedPropertyChangedEventArgs<object> e)
        {
            base.OnSelectedItemChanged(e);
            _syncing = true;
            SelectedItem = base.SelectedItem;
            _syncing = false;
            SelectedContainer = ContainerFromItemRecursive(base.SelectedItem);
            var removed = e.OldValue == null ? new object[0] : new[] { e.OldValue };
            var added = e.NewValue == null ? new object[0] : new[] { e.NewValue };
            RaiseEvent(new SelectionChangedEventArgs(SelectionChangedEvent, removed, added));
            if (e.NewValue != null)
            {
                RaiseEvent(new RadRoutedEventArgs(SelectedEvent, (object)SelectedContainer ?? this));
            }
        }

        private string TextOf(object item)
        {
            var path = Telerik.Windows.Controls.TextSearch.GetTextPath(this);
            if (!string.IsNullOrEmpty(path) && item != null)
            {
                var property = System.ComponentModel.TypeDescriptor.GetProperties(item)[path];
                if (property != null) return Convert.ToString(property.GetValue(item));
            }
            return Convert.ToString(item);
        }

        private static RadTreeViewItem FindContainer(ItemsControl parent, object item)
        {
            if (item == null) return null;
            if (parent.ItemContainerGenerator.ContainerFromItem(item) is RadTreeViewItem direct) return direct;
            foreach (var child in parent.Items)
            {
                if (parent.ItemContainerGenerator.ContainerFromItem(child) is RadTreeViewItem container)
                {
                    var found = FindContainer(container, item);
                    if (found != null) return found;
                }
            }
            return null;
        }

        private static void SetExpanded(ItemsControl parent, bool expanded)
        {
            foreach (var child in parent.Items)
            {
                if (parent.ItemContainerGenerator.ContainerFromItem(child) is TreeViewItem container)
                {
                    container.IsExpanded = expanded;
                    container.UpdateLayout();
                    SetExpanded(container, expanded);
                }
            }
        }

        private static void OnSelectedItemChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var tree = (RadTreeView)d;
            if (tree._syncing) return;
            var container = tree.ContainerFromItemRecursive(e.NewValue);
            if (container != null)
            {
                container.IsSelected = true;
            }
            else if (e.NewValue == null && tree.ContainerFromItemRecursive(tree.GetValue(System.Windows.Controls.TreeView.SelectedItemProperty)) is TreeViewItem selected)
            {
                selected.IsSelected = false;
            }
        }

        private static void OnIsDragDropEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var tree = (RadTreeView)d;
            if ((bool)e.NewValue) Telerik.Windows.DragDrop.DragDropManager.AddDragInitializeHandler(tree, tree.OnDragInitialize);
            else Telerik.Windows.DragDrop.DragDropManager.RemoveDragInitializeHandler(tree, tree.OnDragInitialize);
        }

        // An item dragged (not while renamed) carries the options the tree's drag and drop
        // behaviours read under TreeViewDragDropOptions.Key.
        private void OnDragInitialize(object sender, Telerik.Windows.DragDrop.DragInitializeEventArgs e)
        {
            var item = ItemOf(e.OriginalSource);
            if (!IsDragDropEnabled || item == null || item.IsInEditMode) return;
            var options = new TreeViewDragDropOptions
            {
                DragSourceItem = item,
                DraggedItems = new[] { item.Item },
                DropAction = DropAction.Move
            };
            Telerik.Windows.DragDrop.DragDropPayloadManager.SetData(e.Data, TreeViewDragDropOptions.Key, options);
            e.AllowedEffects = DragDropEffects.Move;
        }

        // Before the items' drag-over handlers run, the options tell where a drop would land: the
        // item under the pointer, and before, inside (only an item that holds items) or after it
        // by where the pointer is over its header. An item can't go into itself or below itself.
        protected override void OnPreviewDragOver(System.Windows.DragEventArgs e)
        {
            base.OnPreviewDragOver(e);
            if (!IsDragDropEnabled ||
                !(Telerik.Windows.DragDrop.DragDropPayloadManager.GetDataFromObject(e.Data, TreeViewDragDropOptions.Key) is TreeViewDragDropOptions options)) return;
            var item = ItemOf(e.OriginalSource);
            options.DropTargetTree = this;
            options.DropTargetItem = item;
            options.DropPosition = item == null ? DropPosition.Inside : DropPositionOver(item, e);
            options.DropAction = DropAction.Move;
            for (var target = item; target != null; target = target.ParentItem)
            {
                if (target == options.DragSourceItem) options.DropAction = DropAction.None;
            }
        }

        private static DropPosition DropPositionOver(RadTreeViewItem item, System.Windows.DragEventArgs e)
        {
            var header = item.Template?.FindName("PART_Header", item) as FrameworkElement ?? item;
            var y = e.GetPosition(header).Y;
            if (!item.HasItems) return y < header.ActualHeight / 2 ? DropPosition.Before : DropPosition.After;
            if (y < header.ActualHeight / 4) return DropPosition.Before;
            return y > header.ActualHeight * 3 / 4 ? DropPosition.After : DropPosition.Inside;
        }

        private static RadTreeViewItem ItemOf(object source) =>
            source as RadTreeViewItem ?? (source as DependencyObject)?.ParentOfType<RadTreeViewItem>();

        private static void OnIsVirtualizingChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            VirtualizingPanel.SetIsVirtualizing(d, (bool)e.NewValue);
        }
    }

    public class RadTreeViewItem : TreeViewItem
    {
        public static readonly DependencyProperty IsInEditModeProperty =
            DependencyProperty.Register("IsInEditMode", typeof(bool), typeof(RadTreeViewItem), new PropertyMetadata(false, OnIsInEditModeChanged));

        /// <summary>
        /// In this stub the value is only stored. OnPreviewDragOver never reads it, so a drop onto
        /// an item that has it set to false is still offered, unlike Telerik's.
        /// </summary>
        public static readonly DependencyProperty IsDropAllowedProperty =
            DependencyProperty.Register("IsDropAllowed", typeof(bool), typeof(RadTreeViewItem), new PropertyMetadata(true));

        /// <summary>
        /// This stub only stores the value and raises no load-on-demand event, unlike Telerik's
        /// tree.
        /// </summary>
        public static readonly DependencyProperty IsLoadOnDemandEnabledProperty =
            DependencyProperty.Register("IsLoadOnDemandEnabled", typeof(bool), typeof(RadTreeViewItem));

        private DataTemplate _headerTemplate;

        public bool IsInEditMode
        {
            get { return (bool)GetValue(IsInEditModeProperty); }
            set { SetValue(IsInEditModeProperty, value); }
        }

        public bool IsDropAllowed
        {
            get { return (bool)GetValue(IsDropAllowedProperty); }
            set { SetValue(IsDropAllowedProperty, value); }
        }

        public bool IsLoadOnDemandEnabled
        {
            get { return (bool)GetValue(IsLoadOnDemandEnabledProperty); }
            set { SetValue(IsLoadOnDemandEnabledProperty, value); }
        }

        public object Item => DataContext;

        public RadTreeView ParentTreeView => this.ParentOfType<RadTreeView>();

        public RadTreeViewItem ParentItem => ItemsControlFromItemContainer(this) as RadTreeViewItem;

        public int Level => ParentItem == null ? 0 : ParentItem.Level + 1;

        public void ExpandAll()
        {
            IsExpanded = true;
            UpdateLayout();
            foreach (var child in Items)
            {
                (ItemContainerGenerator.ContainerFromItem(child) as RadTreeViewItem)?.ExpandAll();
            }
        }

        public void CollapseAll()
        {
            foreach (var child in Items)
            {
                (ItemContainerGenerator.ContainerFromItem(child) as RadTreeViewItem)?.CollapseAll();
            }
            IsExpanded = false;
        }

        public bool BeginEdit()
        {
            if (ParentTreeView?.IsEditable != true) return false;
            // The item is in edit mode when EditStarted is raised, so a handler can cancel it.
            IsInEditMode = true;
            var args = new RadTreeViewItemEditedEventArgs(Header, Header, RadTreeView.EditStartedEvent, this);
            RaiseEvent(args);
            if (args.Handled) IsInEditMode = false;
            return IsInEditMode;
        }

        /// <summary>
        /// The Edited event in this stub carries the Header as both NewValue and OldValue, so
        /// handlers can't tell what changed, unlike Telerik's, where the two values differ.
        /// </summary>
        public bool CommitEdit()
        {
            if (!IsInEditMode) return false;
            IsInEditMode = false;
            RaiseEvent(new RadTreeViewItemEditedEventArgs(Header, Header, RadTreeView.EditedEvent, this));
            return true;
        }

        /// <summary>
        /// This stub raises no event on cancel and returns true even when the item was not being
        /// edited.
        /// </summary>
        public bool CancelEdit()
        {
            IsInEditMode = false;
            return true;
        }

        protected override DependencyObject GetContainerForItemOverride() => new RadTreeViewItem();

        protected override bool IsItemItsOwnContainerOverride(object item) => item is RadTreeViewItem;

        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            base.PrepareContainerForItemOverride(element, item);
            ParentTreeView?.RaiseItemPrepared((RadTreeViewItem)element);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.Key == Key.F2 && !IsInEditMode && IsSelected)
            {
                e.Handled = BeginEdit();
            }
            else if (e.Key == Key.Enter && IsInEditMode)
            {
                e.Handled = CommitEdit();
            }
            else if (e.Key == Key.Escape && IsInEditMode)
            {
                e.Handled = CancelEdit();
            }
            if (!e.Handled) base.OnKeyDown(e);
        }

        protected override void OnIsKeyboardFocusWithinChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnIsKeyboardFocusWithinChanged(e);
            if (!(bool)e.NewValue && IsInEditMode) CommitEdit();
        }

        // While edited the header shows the tree's edit template for the item, and its own again after.
        private static void OnIsInEditModeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var item = (RadTreeViewItem)d;
            if ((bool)e.NewValue)
            {
                var template = item.ParentTreeView?.ItemEditTemplateSelector?.SelectTemplate(item.Item, item);
                if (template == null) return;
                item._headerTemplate = item.HeaderTemplate;
                item.HeaderTemplate = template;
                item.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (item.IsInEditMode) item.MoveFocus(new TraversalRequest(FocusNavigationDirection.First));
                }), System.Windows.Threading.DispatcherPriority.Input);
            }
            else if (item._headerTemplate != null)
            {
                item.HeaderTemplate = item._headerTemplate;
                item._headerTemplate = null;
                // Enter or Esc leave the focus on the item; a click elsewhere keeps it where it went.
                if (item.IsKeyboardFocusWithin) item.Focus();
            }
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            if (!IsSelected)
            {
                var preview = new RadRoutedEventArgs(RadTreeView.PreviewSelectedEvent, this);
                RaiseEvent(preview);
                if (preview.Handled)
                {
                    e.Handled = true;
                    return;
                }
            }
            base.OnMouseLeftButtonDown(e);
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            if (IsMouseDirectlyOverHeader(e))
            {
                RaiseEvent(new RadRoutedEventArgs(RadTreeView.ItemClickEvent, this));
            }
        }

        protected override void OnCollapsed(RoutedEventArgs e)
        {
            var preview = new RadRoutedEventArgs(RadTreeView.PreviewCollapsedEvent, this);
            RaiseEvent(preview);
            if (preview.Handled)
            {
                IsExpanded = true;
                return;
            }
            base.OnCollapsed(e);
        }

        // A click on a nested item's row bubbles through its parents; only the innermost item counts.
        private bool IsMouseDirectlyOverHeader(MouseButtonEventArgs e)
        {
            for (var element = e.OriginalSource as DependencyObject; element != null; element = System.Windows.Media.VisualTreeHelper.GetParent(element))
            {
                if (element is RadTreeViewItem item) return item == this;
            }
            return false;
        }
    }
}

// Stands in for Telerik UI for WPF (not served by any registry here): RadDocking and its panes,
// laid out as a dock panel of tab groups with the document host filling the rest.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Markup;

namespace Telerik.Windows.Controls.Docking
{
    /// <summary>
    /// Lays docking out as a dock panel: split containers dock to the side set by InitialPosition,
    /// and the document host is added last so it fills the rest. Selecting or focusing anything
    /// inside a pane makes it ActivePane, which unhides and selects that pane and raises
    /// ActivePaneChanged.
    /// </summary>
    public enum DockState
    {
        DockedLeft,
        DockedBottom,
        DockedRight,
        DockedTop,
        FloatingDockable,
        FloatingOnly
    }

    public class ActivePangeChangedEventArgs : EventArgs
    {
        public ActivePangeChangedEventArgs(RadPane oldPane, RadPane newPane)
        {
            OldPane = oldPane;
            NewPane = newPane;
        }

        public RadPane OldPane { get; }
        public RadPane NewPane { get; }
    }
}

namespace Telerik.Windows.Controls
{
    using Telerik.Windows.Controls.Docking;

    public class RadDocking : ItemsControl
    {
        public static readonly DependencyProperty DocumentHostProperty =
            DependencyProperty.Register("DocumentHost", typeof(object), typeof(RadDocking));

        public static readonly DependencyProperty HasDocumentHostProperty =
            DependencyProperty.Register("HasDocumentHost", typeof(bool), typeof(RadDocking), new PropertyMetadata(true));

        public static readonly DependencyProperty ActivePaneProperty =
            DependencyProperty.Register("ActivePane", typeof(RadPane), typeof(RadDocking), new PropertyMetadata(null, OnActivePaneChanged));

        static RadDocking()
        {
            var panel = new FrameworkElementFactory(typeof(DockPanel));
            panel.SetValue(DockPanel.LastChildFillProperty, true);
            ItemsPanelProperty.OverrideMetadata(typeof(RadDocking), new FrameworkPropertyMetadata(new ItemsPanelTemplate(panel)));
        }

        public RadDocking()
        {
            AddHandler(Selector.SelectedEvent, new RoutedEventHandler((s, e) => ActivateFrom(e.OriginalSource)));
            AddHandler(Keyboard.GotKeyboardFocusEvent, new KeyboardFocusChangedEventHandler((s, e) => ActivateFrom(e.OriginalSource)));
        }

        public event EventHandler<ActivePangeChangedEventArgs> ActivePaneChanged;

        public object DocumentHost
        {
            get { return GetValue(DocumentHostProperty); }
            set { SetValue(DocumentHostProperty, value); }
        }

        public bool HasDocumentHost
        {
            get { return (bool)GetValue(HasDocumentHostProperty); }
            set { SetValue(HasDocumentHostProperty, value); }
        }

        public RadPane ActivePane
        {
            get { return (RadPane)GetValue(ActivePaneProperty); }
            set { SetValue(ActivePaneProperty, value); }
        }

        protected override bool IsItemItsOwnContainerOverride(object item) => item is UIElement;

        // The split containers dock to their sides; the document host goes last and fills the rest.
        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            if (HasDocumentHost && DocumentHost != null)
            {
                Items.Add(DocumentHost);
            }
        }

        private void ActivateFrom(object source)
        {
            for (var element = source as DependencyObject; element != null && element != this; element = LogicalTreeHelper.GetParent(element) ?? System.Windows.Media.VisualTreeHelper.GetParent(element))
            {
                if (element is RadPane pane)
                {
                    ActivePane = pane;
                    return;
                }
            }
        }

        private static void OnActivePaneChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var docking = (RadDocking)d;
            if (e.NewValue is RadPane pane)
            {
                pane.IsHidden = false;
                pane.IsSelected = true;
            }
            docking.ActivePaneChanged?.Invoke(docking, new ActivePangeChangedEventArgs((RadPane)e.OldValue, (RadPane)e.NewValue));
        }
    }

    public class RadSplitContainer : ItemsControl
    {
        public static readonly DependencyProperty InitialPositionProperty =
            DependencyProperty.Register("InitialPosition", typeof(DockState), typeof(RadSplitContainer),
                new PropertyMetadata(DockState.DockedLeft, OnInitialPositionChanged));

        /// <summary>
        /// Orientation is only stored and does not change how the panes are arranged, unlike
        /// Telerik, which splits along it.
        /// </summary>
        public static readonly DependencyProperty OrientationProperty =
            DependencyProperty.Register("Orientation", typeof(Orientation), typeof(RadSplitContainer), new PropertyMetadata(Orientation.Horizontal));

        public RadSplitContainer()
        {
            DockPanel.SetDock(this, Dock.Left);
        }

        public DockState InitialPosition
        {
            get { return (DockState)GetValue(InitialPositionProperty); }
            set { SetValue(InitialPositionProperty, value); }
        }

        public Orientation Orientation
        {
            get { return (Orientation)GetValue(OrientationProperty); }
            set { SetValue(OrientationProperty, value); }
        }

        protected override bool IsItemItsOwnContainerOverride(object item) => item is UIElement;

        private static void OnInitialPositionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            switch ((DockState)e.NewValue)
            {
                case DockState.DockedBottom: DockPanel.SetDock((UIElement)d, Dock.Bottom); break;
                case DockState.DockedRight: DockPanel.SetDock((UIElement)d, Dock.Right); break;
                case DockState.DockedTop: DockPanel.SetDock((UIElement)d, Dock.Top); break;
                // Floating states fall through to a left dock, unlike Telerik, where they float
                // the container in its own window.
                default: DockPanel.SetDock((UIElement)d, Dock.Left); break;
            }
        }
    }

    public class RadPaneGroup : RadTabControl
    {
    }

    public class RadPane : RadTabItem
    {
        public static readonly DependencyProperty CanUserCloseProperty =
            DependencyProperty.Register("CanUserClose", typeof(bool), typeof(RadPane), new PropertyMetadata(true));

        public static readonly DependencyProperty IsHiddenProperty =
            DependencyProperty.Register("IsHidden", typeof(bool), typeof(RadPane), new PropertyMetadata(false, OnIsHiddenChanged));

        /// <summary>
        /// IsPinned is only stored, and unpinning moves nothing to an auto-hide area as it does in
        /// Telerik.
        /// </summary>
        public static readonly DependencyProperty IsPinnedProperty =
            DependencyProperty.Register("IsPinned", typeof(bool), typeof(RadPane), new PropertyMetadata(true));

        public static readonly DependencyProperty TitleProperty =
            DependencyProperty.Register("Title", typeof(object), typeof(RadPane));

        public bool CanUserClose
        {
            get { return (bool)GetValue(CanUserCloseProperty); }
            set { SetValue(CanUserCloseProperty, value); }
        }

        public bool IsHidden
        {
            get { return (bool)GetValue(IsHiddenProperty); }
            set { SetValue(IsHiddenProperty, value); }
        }

        public bool IsPinned
        {
            get { return (bool)GetValue(IsPinnedProperty); }
            set { SetValue(IsPinnedProperty, value); }
        }

        public object Title
        {
            get { return GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        private static void OnIsHiddenChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((UIElement)d).Visibility = (bool)e.NewValue ? Visibility.Collapsed : Visibility.Visible;
        }
    }

    public class RadDocumentPane : RadPane
    {
    }
}

/*
 * Keeps a target element's ScrollViewer following the scroll position of the grid this behavior is
 * attached to, one way only and on one axis. Attaching, or setting Target, subscribes to the
 * grid's LayoutUpdated event. On each layout pass, until hooked, the behavior looks for the grid's
 * ScrollViewer and registers a weak ScrollChanged handler on it. Each scroll then copies the
 * grid's horizontal or vertical offset, per SynchronizationMode, onto the ScrollViewer that is or
 * lies inside Target.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interactivity;

using Telerik.Windows.Controls;

namespace Controls.TableEditor.Behaviors
{
    internal sealed class ScrollViewerSynchronizationBehavior : Behavior<DataGrid>
    {
        /// <summary>
        /// Changes go through OnSourceChanged, so a Target set after OnAttached has already run
        /// still gets hooked.
        /// </summary>
        public static readonly DependencyProperty TargetProperty =
            DependencyProperty.Register(nameof(Target),
                typeof(FrameworkElement),
                typeof(ScrollViewerSynchronizationBehavior),
                new PropertyMetadata(null, OnSourceChanged));

        /// <summary>
        /// Defaults to Horizontal when never set.
        /// </summary>
        public static readonly DependencyProperty SynchronizationModeProperty =
            DependencyProperty.Register(nameof(SynchronizationMode),
                typeof(ScrollViewerSynchronizationMode),
                typeof(ScrollViewerSynchronizationBehavior),
                new PropertyMetadata(ScrollViewerSynchronizationMode.Horizontal));

        /// <summary>
        /// True once the grid's ScrollChanged handler is registered; it stops OnLayoutUpdated from
        /// searching again on every layout pass.
        /// </summary>
        private bool _attached;

        /// <summary>
        /// The element containing the ScrollViewer.
        /// </summary>
        public FrameworkElement Target
        {
            get { return (FrameworkElement)this.GetValue(TargetProperty); }
            set { this.SetValue(TargetProperty, value); }
        }

        /// <summary>
        /// Determines whether to sync horizontally or vertically
        /// </summary>
        public ScrollViewerSynchronizationMode SynchronizationMode
        {
            get { return (ScrollViewerSynchronizationMode)this.GetValue(SynchronizationModeProperty); }
            set { this.SetValue(SynchronizationModeProperty, value); }
        }

        private static void OnSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var owner = (ScrollViewerSynchronizationBehavior)d;
            // Cleared so that the next layout pass searches and registers again for the new
            // Target.
            owner._attached = false;
            owner.AttachHandlers();
        }

        private void OnScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // Target may have been cleared since hooking; a Target that neither is nor contains a
            // ScrollViewer also leaves this null.
            var scrollViewer = GetTargetScrollViewer();
            if (scrollViewer == null)
            {
                return;
            }

            // Only the chosen axis is copied: in Horizontal mode, a grid scrolled to 240 moves the
            // target to horizontal offset 240 and leaves its vertical offset alone.
            switch (this.SynchronizationMode)
            {
                case ScrollViewerSynchronizationMode.Horizontal:
                    {
                        scrollViewer.ScrollToHorizontalOffset(e.HorizontalOffset);
                        break;
                    }

                case ScrollViewerSynchronizationMode.Vertical:
                    {
                        scrollViewer.ScrollToVerticalOffset(e.VerticalOffset);
                        break;
                    }
            }
        }

        protected override void OnAttached()
        {
            this.AttachHandlers();
        }

        private ScrollViewer GetTargetScrollViewer()
        {
            // A Target that is itself a ScrollViewer is used directly; otherwise its descendants
            // are searched.
            if (this.Target is ScrollViewer scrollViewer)
            {
                return scrollViewer;
            }

            return this.Target?.FindChildByType<ScrollViewer>();
        }

        private void AttachHandlers()
        {
            // If either is missing there is nothing to hook yet; OnAttached and a later Target
            // change each call this again.
            if (this.AssociatedObject == null || this.Target == null)
            {
                return;
            }

            this.AssociatedObject.LayoutUpdated += this.OnLayoutUpdated;
        }

        private void OnLayoutUpdated(object sender, System.EventArgs eventArgs)
        {
            if (this._attached)
            {
                return;
            }

            this.AttachScrollChangedHandler();
        }

        private void AttachScrollChangedHandler()
        {
            var associatedScrollViewer = this.AssociatedObject.FindChildByType<ScrollViewer>();
            // Until the grid's template has produced a ScrollViewer this finds none, and _attached
            // stays false so the next layout pass tries again.
            if (associatedScrollViewer == null)
            {
                return;
            }

            // With a weak registration, the grid's ScrollViewer does not keep this behavior alive
            // through its event.
            WeakEventManager<ScrollViewer, ScrollChangedEventArgs>.AddHandler(associatedScrollViewer, nameof(ScrollViewer.ScrollChanged), this.OnScrollChanged);

            this._attached = true;
        }
    }
}

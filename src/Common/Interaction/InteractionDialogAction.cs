/*
 * Builds the WPF window for an interaction request: a ConfirmationDialog when the notification is
 * a confirmation, otherwise a NotificationDialog. GetInteractionDialog is the step
 * InteractionDialogActionBase calls. It runs a fixed sequence: content and DataContext, size,
 * owner, startup location, then a Loaded hook that sets the scroll bars. The dependency properties
 * configure each step and are read when the dialog is built, except IsScrollViewerEnabled, which
 * is read on load. Content comes either from a type created by its parameterless constructor or
 * from a name resolved through the service locator.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using CommonServiceLocator;
using Prism.Interactivity.InteractionRequest;
using Telerik.Windows.Controls;

namespace Common.Interaction
{
    // ReSharper disable once InconsistentNaming
    public class InteractionDialogAction : InteractionDialogActionBase
    {
        /// <summary>
        /// When set, this takes precedence over DialogWindowContentName. The type needs a public
        /// parameterless constructor, because Activator.CreateInstance uses that constructor.
        /// </summary>
        public static readonly DependencyProperty DialogWindowContentTypeProperty =
            DependencyProperty.Register(nameof(DialogWindowContentType),
                                        typeof(Type),
                                        typeof(InteractionDialogAction),
                                        new PropertyMetadata(null));

        /// <summary>
        /// Key resolved through ServiceLocator.Current, used only while DialogWindowContentType is
        /// null; an empty string counts as unset.
        /// </summary>
        public static readonly DependencyProperty DialogWindowContentNameProperty =
            DependencyProperty.Register(nameof(DialogWindowContentName),
                                        typeof(string),
                                        typeof(InteractionDialogAction),
                                        new PropertyMetadata(default(string)));

        /// <summary>
        /// The default 0 means unset: InitDialogSize applies the width only when it is positive and
        /// at least DialogWindowMinWidth.
        /// </summary>
        public static readonly DependencyProperty DialogWindowWidthProperty =
            DependencyProperty.Register(nameof(DialogWindowWidth),
                                        typeof(double),
                                        typeof(InteractionDialogAction),
                                        new PropertyMetadata(default(double)));

        /// <summary>
        /// Same rule as the width: applied only when positive and at least DialogWindowMinHeight.
        /// </summary>
        public static readonly DependencyProperty DialogWindowHeightProperty =
            DependencyProperty.Register(nameof(DialogWindowHeight),
                                        typeof(double),
                                        typeof(InteractionDialogAction),
                                        new PropertyMetadata(default(double)));

        /// <summary>
        /// Always copied to Window.MinWidth; the default 0 sets no minimum.
        /// </summary>
        public static readonly DependencyProperty DialogWindowMinWidthProperty =
            DependencyProperty.Register(nameof(DialogWindowMinWidth),
                                        typeof(double),
                                        typeof(InteractionDialogAction),
                                        new PropertyMetadata(default(double)));

        public static readonly DependencyProperty DialogWindowMinHeightProperty =
            DependencyProperty.Register(nameof(DialogWindowMinHeight),
                                        typeof(double),
                                        typeof(InteractionDialogAction),
                                        new PropertyMetadata(default(double)));

        /// <summary>
        /// The default is SizeToContent.Manual, the enum's zero value, so unless this is set the
        /// window does not size itself to its content.
        /// </summary>
        public static readonly DependencyProperty SizeToContentProperty =
            DependencyProperty.Register(nameof(SizeToContent),
                                        typeof(SizeToContent),
                                        typeof(InteractionDialogAction),
                                        new PropertyMetadata(default(SizeToContent)));

        /// <summary>
        /// Defaults to true. Only false changes the window, setting NoResize; true leaves the
        /// window's own ResizeMode as it is.
        /// </summary>
        public static readonly DependencyProperty IsResizableProperty =
            DependencyProperty.Register(nameof(IsResizable),
                                        typeof(bool),
                                        typeof(InteractionDialogAction),
                                        new PropertyMetadata(true));

        /// <summary>
        /// Read in the Loaded handler rather than when the dialog is built. True gives Auto scroll
        /// bars in both directions; false disables both.
        /// </summary>
        public static readonly DependencyProperty IsScrollViewerEnabledProperty =
            DependencyProperty.Register(nameof(IsScrollViewerEnabled),
                                        typeof(bool),
                                        typeof(InteractionDialogAction),
                                        new PropertyMetadata(true));

        public Type DialogWindowContentType
        {
            get => (Type)GetValue(DialogWindowContentTypeProperty);
            set => SetValue(DialogWindowContentTypeProperty, value);
        }

        public string DialogWindowContentName
        {
            get => (string)GetValue(DialogWindowContentNameProperty);
            set => SetValue(DialogWindowContentNameProperty, value);
        }

        public double DialogWindowWidth
        {
            get => (double)GetValue(DialogWindowWidthProperty);
            set => SetValue(DialogWindowWidthProperty, value);
        }

        public double DialogWindowHeight
        {
            get => (double)GetValue(DialogWindowHeightProperty);
            set => SetValue(DialogWindowHeightProperty, value);
        }

        public double DialogWindowMinWidth
        {
            get => (double)GetValue(DialogWindowMinWidthProperty);
            set => SetValue(DialogWindowMinWidthProperty, value);
        }

        public double DialogWindowMinHeight
        {
            get => (double)GetValue(DialogWindowMinHeightProperty);
            set => SetValue(DialogWindowMinHeightProperty, value);
        }

        public SizeToContent SizeToContent
        {
            get => (SizeToContent)GetValue(SizeToContentProperty);
            set => SetValue(SizeToContentProperty, value);
        }

        public bool IsResizable
        {
            get => (bool)GetValue(IsResizableProperty);
            set => SetValue(IsResizableProperty, value);
        }

        public bool IsScrollViewerEnabled
        {
            get => (bool)GetValue(IsScrollViewerEnabledProperty);
            set => SetValue(IsScrollViewerEnabledProperty, value);
        }

        /// <summary>
        /// The content and DataContext are set first, before sizing. The scroll-bar step only
        /// registers a Loaded handler, so its real work happens once the base class's ShowDialog
        /// displays the window.
        /// </summary>
        protected override Window GetInteractionDialog(INotification notification)
        {
            var window = GetDefaultWindow(notification);
            InitDialogSize(window);
            InitDialogOwner(window);
            InitStartupLocation(window);
            InitScrollViewer(window);
            return window;
        }

        private Window GetDefaultWindow(INotification notification)
        {
            var window = CreateWindow(notification);
            InitContent(window, notification);
            return window;
        }

        private Window CreateWindow(INotification notification)
        {
            // Any IConfirmation, including ConfirmationWithParams and Confirmation<T>, gets the
            // confirmation dialog. Other notifications, such as NotificationWithParams or
            // Notification<T>, get the plain one.
            return notification is IConfirmation ? (Window) new ConfirmationDialog() : new NotificationDialog();
        }

        private void InitContent(ContentControl contentControl, INotification notification)
        {
            // If neither content property is set, the window keeps whatever Content its own
            // constructor gave it, and only the DataContext below changes.
            if (DialogWindowContentType != null)
            {
                contentControl.Content = Activator.CreateInstance(DialogWindowContentType);
            }
            else if (!string.IsNullOrEmpty(DialogWindowContentName))
            {
                contentControl.Content =
                    ServiceLocator.Current.GetInstance<object>(DialogWindowContentName);
                // This happens only on the named path. An empty notification Content is filled
                // with the resolved view's DataContext, such as its view model, so after the
                // dialog closes the notification refers to that object.
                if (notification.Content is null)
                    InitNotificationContent(notification, contentControl.Content as FrameworkElement);
            }

            // The window binds to the notification itself. A content view without its own
            // DataContext inherits it.
            contentControl.DataContext = notification;
        }

        private void InitNotificationContent(INotification notification, FrameworkElement frameworkElement)
        {
            // If the resolved object is not a FrameworkElement, the notification's Content stays
            // null.
            if (frameworkElement is null)
                return;

            notification.Content = frameworkElement.DataContext;
        }

        private void InitDialogSize(Window window)
        {
            window.SizeToContent = SizeToContent;
            window.MinWidth = DialogWindowMinWidth;
            window.MinHeight = DialogWindowMinHeight;
            // For example, Width 300 with MinWidth 400 is ignored, and so is Width 0; the window
            // then keeps its default width or sizes to content.
            if (DialogWindowWidth > 0 && DialogWindowWidth >= DialogWindowMinWidth)
                window.Width = DialogWindowWidth;
            if (DialogWindowHeight > 0 && DialogWindowHeight >= DialogWindowMinHeight)
                window.Height = DialogWindowHeight;
            // True does not force resizing back on; the window's own default ResizeMode stays.
            if (!IsResizable)
                window.ResizeMode = ResizeMode.NoResize;
        }

        private void InitDialogOwner(Window window)
        {
            // Sets the owner only when the main window exists and is visible, since WPF rejects an
            // Owner that has never been shown.
            if (!(Application.Current.MainWindow is null) && Application.Current.MainWindow.IsVisible)
                window.Owner = Application.Current.MainWindow;
        }

        private void InitStartupLocation(Window window)
        {
            // Always set, even when InitDialogOwner assigned no owner.
            window.WindowStartupLocation = WindowStartupLocation.CenterOwner;
        }

        private void InitScrollViewer(FrameworkElement dependencyObject)
        {
            // The weak subscription lets the window raise Loaded without holding this action alive
            // through the handler. The handler is never removed, so it runs on every Loaded event
            // of the window.
            WeakEventManager<FrameworkElement, RoutedEventArgs>.AddHandler(dependencyObject, nameof(FrameworkElement.Loaded),
                                                                           OnFrameworkElementLoaded);
        }

        private void OnFrameworkElementLoaded(object sender, RoutedEventArgs e)
        {
            var frameworkElement = sender as FrameworkElement;
            // Only the one ScrollViewer this lookup returns is adjusted. If none is found, the
            // window's scroll bars keep their defaults.
            var scrollViewer = frameworkElement?.FindChildByType<System.Windows.Controls.ScrollViewer>();
            if (scrollViewer is null)
                return;

            // Both directions follow the same single flag; there is no separate horizontal or
            // vertical setting.
            scrollViewer.HorizontalScrollBarVisibility =
                IsScrollViewerEnabled
                    ? System.Windows.Controls.ScrollBarVisibility.Auto
                    : System.Windows.Controls.ScrollBarVisibility.Disabled;
            scrollViewer.VerticalScrollBarVisibility =
                IsScrollViewerEnabled
                    ? System.Windows.Controls.ScrollBarVisibility.Auto
                    : System.Windows.Controls.ScrollBarVisibility.Disabled;
        }
    }
}

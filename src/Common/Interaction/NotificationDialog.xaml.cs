using System;
using System.Windows;
using System.Windows.Controls;
using Prism.Interactivity.InteractionRequest;

namespace Common.Interaction
{
    internal partial class NotificationDialog : Window
    {
        /// <summary>
        /// The window is empty; InteractionDialogAction supplies its content and DataContext.
        /// </summary>
        public NotificationDialog()
        {
            InitializeComponent();
        }

        // The view model's close request closes the window.
        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);

            if (DataContext is INotification notification &&
                ShowContent(this, notification) is NotificationDialogViewModelBase viewModel)
            {
                viewModel.CloseRequest.Raised += (o, a) => Close();
            }
        }

        /// <summary>
        /// Runs as the window opens, after InteractionDialogAction has handed the content its
        /// interaction params: a view without its own view model shows the notification's Content.
        /// Returns the view's DataContext.
        /// </summary>
        internal static object ShowContent(ContentControl window, INotification notification)
        {
            if (!(window.Content is FrameworkElement view))
            {
                return null;
            }

            if (notification.Content != null && view.ReadLocalValue(DataContextProperty) == DependencyProperty.UnsetValue)
            {
                view.DataContext = notification.Content;
            }

            return view.DataContext;
        }
    }
}

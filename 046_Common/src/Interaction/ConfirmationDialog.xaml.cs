using System.Windows;
using Prism.Interactivity.InteractionRequest;

namespace Common.Interaction
{
    /// <summary>
    /// Window that InteractionDialogAction opens for a confirmation; the content shows the
    /// notification and closes the window.
    /// </summary>
    internal partial class ConfirmationDialog : Window
    {
        public ConfirmationDialog()
        {
            InitializeComponent();
            DataContextChanged += OnDataContextChanged;
        }

        // The view shows the notification's Content (its view model); the view model's requests confirm or cancel.
        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (!(DataContext is IConfirmation confirmation) || confirmation.Content == null)
            {
                return;
            }

            if (Content is FrameworkElement view)
            {
                view.DataContext = confirmation.Content;
            }

            if (confirmation.Content is ConfirmationDialogViewModelBase viewModel)
            {
                viewModel.ConfirmationRequest.Raised += (o, a) => { confirmation.Confirmed = true; Close(); };
                viewModel.CancellationRequest.Raised += (o, a) => Close();
            }
        }
    }
}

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

        // A view without its own view model shows the notification's Content; the view model's requests confirm or cancel.
        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (!(DataContext is IConfirmation confirmation) || !(Content is FrameworkElement view))
            {
                return;
            }

            if (confirmation.Content != null && view.ReadLocalValue(DataContextProperty) == DependencyProperty.UnsetValue)
            {
                view.DataContext = confirmation.Content;
            }

            if (view.DataContext is ConfirmationDialogViewModelBase viewModel)
            {
                viewModel.ConfirmationRequest.Raised += (o, a) => { confirmation.Confirmed = true; Close(); };
                viewModel.CancellationRequest.Raised += (o, a) => Close();
            }
        }
    }
}

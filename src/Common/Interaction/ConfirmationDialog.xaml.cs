using System;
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
        }

        // The view gets the notification's Content as the window opens (see NotificationDialog);
        // the view model's requests confirm or cancel.
        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);

            if (DataContext is IConfirmation confirmation &&
                NotificationDialog.ShowContent(this, confirmation) is ConfirmationDialogViewModelBase viewModel)
            {
                viewModel.ConfirmationRequest.Raised += (o, a) => { confirmation.Confirmed = true; Close(); };
                viewModel.CancellationRequest.Raised += (o, a) => Close();
            }
        }
    }
}

using System.Threading.Tasks;
using Common.Commands;
using Common.ViewModelInfrastructure;
using Prism.Interactivity.InteractionRequest;

namespace Common.Interaction
{
    /// <summary>
    /// Base view model for confirm/cancel dialogs. The constructor builds two async commands and
    /// two interaction requests, and each command ends by raising its request with a null context
    /// for the view to react to. Derived classes can override the synchronous Do* hooks, the
    /// Do*Async wrappers or the Can* guards. Confirm is enabled only while validation reports no
    /// errors; cancel is always enabled.
    /// </summary>
    public abstract class ConfirmationDialogViewModelBase : ValidatableViewModel
    {
        protected ConfirmationDialogViewModelBase()
        {
            InitializeCommandsAndRequests();
        }

        private void InitializeCommandsAndRequests()
        {
            ConfirmCommand = new AsyncRelayCommand(DoConfirmAsync, CanConfirm);
            CancelCommand = new AsyncRelayCommand(DoCancelAsync, CanCancel);

            ConfirmationRequest = new InteractionRequest<Notification>();
            CancellationRequest = new InteractionRequest<Notification>();
        }

        public IAsyncCommand ConfirmCommand { get; private set; }

        public IAsyncCommand CancelCommand { get; private set; }

        public InteractionRequest<Notification> ConfirmationRequest { get; private set; }

        public InteractionRequest<Notification> CancellationRequest { get; private set; }

        // ReSharper disable once VirtualMemberNeverOverriden.Global
        protected virtual void DoConfirm()
        {
            // Passes a null context, so listeners get the event without any notification payload.
            ConfirmationRequest.Raise(null);
        }

        protected virtual Task DoConfirmAsync()
        {
            DoConfirm();
            // Returns an already-completed task, so the command finishes as soon as DoConfirm
            // returns.
            return Task.FromResult(0);
        }

        protected virtual bool CanConfirm()
        {
            // Ties confirmation to the validation state inherited from ValidatableViewModel.
            return !HasErrors;
        }

        // ReSharper disable once VirtualMemberNeverOverriden.Global
        protected virtual void DoCancel()
        {
            CancellationRequest.Raise(null);
        }

        protected virtual Task DoCancelAsync()
        {
            DoCancel();
            return Task.FromResult(0);
        }

        protected virtual bool CanCancel()
        {
            return true;
        }
    }
}

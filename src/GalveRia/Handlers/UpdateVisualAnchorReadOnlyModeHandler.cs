using EnsureThat;
using Common.Events;
using DocumentManagement.Contracts.Events;

namespace GalveRia.Handlers
{
    /// <summary>
    /// Handles an update of the visual anchor read-only mode.
    /// </summary>
    internal sealed class UpdateVisualAnchorReadOnlyModeHandler : IHandles<SaveCompletedEvent>
    {
        // Data Members.
        private readonly ApplicationMenuViewModel _avm;

        // Construction.
        public UpdateVisualAnchorReadOnlyModeHandler(ApplicationMenuViewModel avm)
        {
            // A null view model is rejected here, so Handle can rely on it.
            Ensure.That(avm, nameof(avm)).IsNotNull();

            _avm = avm;
        }

        // IHandles<SaveCompletedEvent> implementation.
        public void Handle(SaveCompletedEvent @event)
        {
            // Runs after each completed save, so read-only mode follows the state of the saved
            // document.
            _avm.UpdateVisualAnchorReadOnlyMode();
        }
    }
}

using EnsureThat;
using Common.Events;
using DocumentManagement.Contracts.Events;

namespace GalveRia.Handlers
{
    /// <summary>
    /// Update the available data adaptors if necessary.
    /// </summary>
    internal sealed class UpdateAvailableAdaptorsHandler : IHandles<SaveCompletedEvent>
    {
        // Data Members.
        private readonly ApplicationMenuViewModel _avm;

        // Construction.
        public UpdateAvailableAdaptorsHandler(ApplicationMenuViewModel avm)
        {
            // A null view model is rejected here, so Handle can rely on it.
            Ensure.That(avm, nameof(avm)).IsNotNull();

            _avm = avm;
        }

        // IHandles<SaveCompletedEvent> implementation.
        public void Handle(SaveCompletedEvent @event)
        {
            // Runs after every completed save, because the adaptors on offer can depend on what
            // was saved.
            _avm.UpdateAvailableAdaptors();
        }
    }
}

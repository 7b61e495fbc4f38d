/*
 * Refreshes the window title on the shared application menu view model whenever a
 * SaveCompletedEvent is handled; the event's contents are not read.
 */
using EnsureThat;

using Common.Events;
using DocumentManagement.Contracts.Events;

namespace GalveRia.Handlers
{
    /// <summary>
    /// Handles a window title refresh.
    /// </summary>
    internal sealed class RefreshWindowTitleHandler : IHandles<SaveCompletedEvent>
    {
        // Data Members.
        private readonly ApplicationMenuViewModel _avm;

        // Construction.
        public RefreshWindowTitleHandler(ApplicationMenuViewModel avm)
        {
            // A null view model is rejected at construction, so Handle never needs to check it.
            Ensure.That(avm, nameof(avm)).IsNotNull();

            _avm = avm;
        }

        // IHandles<SaveCompletedEvent> implementation.
        public void Handle(SaveCompletedEvent @event)
        {
            _avm.RefreshWindowTitle();
        }
    }
}

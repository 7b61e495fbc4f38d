/*
 * Responds to a content-selection cleanup request by resetting selection state on the shared
 * application menu view model.
 */
using EnsureThat;

using Common.Events;
using DocumentManagement.Contracts.Events;

namespace GalveRia.Handlers
{
    /// <summary>
    /// Handles cleanup relating to a content selection.
    /// </summary>
    internal sealed class ContentSelectionCleanupHandler : IHandles<ContentSelectionCleanupRequestedEvent>
    {
        // Data Members.
        private readonly ApplicationMenuViewModel _avm;

        // Construction.
        public ContentSelectionCleanupHandler(ApplicationMenuViewModel avm)
        {
            Ensure.That(avm, nameof(avm)).IsNotNull();

            _avm = avm;
        }

        // IHandles<ContentSelectionCleanupRequestedEvent> implementation.
        public void Handle(ContentSelectionCleanupRequestedEvent @event)
        {
            // The three calls run in this order on the same view model: the selection is cleared
            // before the forced change notification, and the selection objects after it.
            _avm.ClearAnySelection();
            _avm.ForceSelectionChanged();
            _avm.ClearAllSelectionObjects();
        }
    }
}

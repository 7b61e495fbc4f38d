using EnsureThat;
using Common.Events;
using Services.Contracts.Events;

namespace GalveRia.Handlers
{
    /// <summary>
    /// Handles an event requesting that the inline tags should reflect the changes to the specified tags (if any) in the document.
    /// </summary>
    internal sealed class UpdateInlineTagsHandler : IHandles<UpdateInlineTagsRequestedEvent>
    {
        // Data Members.
        private readonly ApplicationMenuViewModel _avm;

        // Construction.
        public UpdateInlineTagsHandler(ApplicationMenuViewModel avm)
        {
            // A null view model is rejected here, so Handle can rely on it.
            Ensure.That(avm, nameof(avm)).IsNotNull();

            _avm = avm;
        }

        // IHandles<UpdateInlineTagsRequestedEvent> implementation.
        public void Handle(UpdateInlineTagsRequestedEvent @event)
        {
            // Update the inline tags based on the anchor IDs of the tags in the document.
            _avm.UpdateInlineTags(@event.TagAnchorIds);
        }
    }
}

/*
 * Busy-indicative command for editing the selected item, given separate confirmation requests for
 * segments and for folders.
 */
using Common.Commands;
using Common.Interaction;
using Prism.Interactivity.InteractionRequest;

namespace DocumentSegments.ViewModels.Commands
{
    internal interface IEditSelectedSegmentItemCommand: 
        IBusyIndicativeCommand
    {
        void SetInteractionRequests(IAsyncInteractionRequest<Confirmation> editSegmentRequest, IAsyncInteractionRequest<Confirmation> editFolderRequest);
    }
}

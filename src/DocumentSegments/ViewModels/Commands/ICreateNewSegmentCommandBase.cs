/*
 * Busy-indicative command with an object parameter for creating segments; its confirmation
 * interaction request comes through a setter.
 */
using Common.Commands;
using Common.Interaction;
using Prism.Interactivity.InteractionRequest;

namespace DocumentSegments.ViewModels.Commands
{
    internal interface ICreateNewSegmentCommandBase:
        IBusyIndicativeCommand<object>
    {
        void SetInteractionRequest(IAsyncInteractionRequest<Confirmation> createNewSegmentRequest);
    }
}

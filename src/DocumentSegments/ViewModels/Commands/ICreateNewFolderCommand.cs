/*
 * Async create-folder command that receives its confirmation interaction request through a setter.
 */
using Common.Commands;
using Common.Interaction;
using Prism.Interactivity.InteractionRequest;

namespace DocumentSegments.ViewModels.Commands
{
    internal interface ICreateNewFolderCommand: IAsyncCommand
    {
        void SetInteractionRequest(IAsyncInteractionRequest<Confirmation> createNewFolderRequest);
    }
}

/*
 * Async command taking a Guid, with Attach binding it to a reference container.
 */
using System;
using Common.Commands;

namespace Bookmarks.ViewModels.Commands
{
    internal interface ILoadReferencesCommand : IAsyncCommand<Guid>
    {
        void Attach(IReferenceContainer referenceContainer);
    }
}

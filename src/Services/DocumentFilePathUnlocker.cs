/*
 * Releases the file lock on the outgoing document's path while the current document is changing,
 * acting only when that previous document exists and is saved.
 */
using Common.Events;
using Data.Events;
using EnsureThat;
using Services.Application.Contracts;

namespace Services
{
    internal sealed class DocumentFilePathUnlocker : IHandlesWithFilter<CurrentDocumentChangingEvent>
    {
        private readonly IFileLockService _fileLockService;

        public DocumentFilePathUnlocker(IFileLockService fileLockService)
        {
            Ensure.That(fileLockService, nameof(fileLockService)).IsNotNull();

            _fileLockService = fileLockService;
        }

        public void Handle(CurrentDocumentChangingEvent @event)
        {
            if (_fileLockService.IsFileLocked(@event.OldDocument.FilePath))
            {
                _fileLockService.TryUnlockFile(@event.OldDocument.FilePath);
            }
        }

        public bool CanHandle(CurrentDocumentChangingEvent @event)
        {
            // A null old document yields false instead of throwing.
            return @event.OldDocument?.IsSaved ?? false;
        }
    }
}

/*
 * Tries to take a lock on an opened document's file unless it is a legacy document or its path is
 * already locked. Only the service's lock check and lock attempt are used, and the outcome of
 * TryLockFile is ignored.
 */
using Data;
using EnsureThat;
using Services.Application.Contracts;

namespace DocumentManagement.OpenFile.Services.OpenFileProcessors
{
    internal sealed class LockFileProcessor : OpenFileProcessorBase
    {
        private readonly IFileLockService _fileLockService;

        public LockFileProcessor(IFileLockService fileLockService)
        {
            Ensure.That(fileLockService, "fileLockService").IsNotNull();

            _fileLockService = fileLockService;
        }

        protected override void ProcessImpl(IRatDocument document, string filePath)
        {
            // The legacy check uses the filePath argument, while the lock check and lock use the
            // document's own FilePath.
            if (IsLegacyDocument(filePath) || _fileLockService.IsFileLocked(document.FilePath)) return;

            _fileLockService.TryLockFile(document.FilePath);
        }
    }
}

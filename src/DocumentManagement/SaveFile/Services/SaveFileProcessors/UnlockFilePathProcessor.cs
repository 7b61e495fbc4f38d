/*
 * Save-pipeline step that asks the file lock service whether the target path is locked and, if it
 * is, asks that service to unlock it.
 */
using EnsureThat;
using Services.Application.Contracts;

namespace DocumentManagement.SaveFile.Services.SaveFileProcessors
{
    internal sealed class UnlockFilePathProcessor : SaveFileProcessorBase
    {
        private readonly IFileLockService _fileLockService;

        public UnlockFilePathProcessor(IFileLockService fileLockService)
        {
            Ensure.That(fileLockService, nameof(fileLockService)).IsNotNull();

            _fileLockService = fileLockService;
        }

        protected override void ProcessImpl(SaveFileProcessorParams @params)
        {
            if (_fileLockService.IsFileLocked(@params.FilePath))
            {
                // The result of TryUnlockFile is discarded, so this step does not report whether
                // the lock was actually released.
                _fileLockService.TryUnlockFile(@params.FilePath);
            }
        }
    }
}
